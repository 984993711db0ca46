/*
 * Asks for the parent-control password, passes it to the global parent-control settings and runs
 * the caller's callback only when SetPassword accepts it. Focus moves to the editor shortly after
 * the opening animation ends. The keyboard's done key goes through the same OK path.
 */
using System.Text;
using UIC.UIElemetModels.ComboBox;
using UIC.LeftMenuPages;
using CPC;
using CPC.Engines;
using UIC.UIElemetModels.CheckBox;
using UIC.UIElemetModels;

namespace UIC.PopupDialogs
{
	class PopupParentControlDlg : PopupUIElemetsBaseContext
	{
		CPC.CpcApi.SimpleHandler _EventAfterPassword;

        PasswordModel _Password;

		string m_Caption;

		public PopupParentControlDlg(DialogParams p)
		{
			_EventAfterPassword = p.OKEvent;
			m_Caption = Loc.GetString("Please enter parent password");
            // Each ". " in the localised caption becomes a dot followed by a line break.
            m_Caption = m_Caption.Replace(". ", ".\n");
		}

		public override string GetCaption()
		{
			return m_Caption;
		}

		public override bool IsCustomFocusElement()
		{
			return true;
		}

		public override void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
		{
			base.InitElemets(state, cr, owner);

            _Password = new PasswordModel(this, Creater.RootGroup, PasswordModel.EType.ParentSingle, "", "");
            _Password.SetDoneAndNextEventFromKeybaord(DoneAndNextEvent);

		}

		public override void AfterCreateLeftPanel()
		{
			base.AfterCreateLeftPanel();
		}

		public override void AfterFinishAnimation()
		{
            // Focus is requested 200 ms after the animation ends, and the request is posted
            // asynchronously to the UI thread, where the editor is touched.
            System.Threading.Tasks.Task.Delay(200).ContinueWith(_ =>
            {

                CpcApi.Owner.Threads_AlwaysAsyncUIRun(() =>
                {
                    _Password.RequestFocusOnEditor();
                });

            });
		}

			
		void DoneAndNextEvent()
		{
			DoSelfOK(false);
		}

		public override LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
		{

			bool bEnter = ChList.ChListOptions.g_ParentControl.SetPassword(_Password.GetValueFromUI());


			// The popup closes on a wrong password too, just without running the callback.
			_PopupOwner.IPopupPopupUIElemetsContextOwner_Close();

			if (bEnter)
			{
				if (_EventAfterPassword != null)
					_EventAfterPassword();

			}

			return LeftMenuPageModelContext.EResult.NoClose;
		}

	}

}
