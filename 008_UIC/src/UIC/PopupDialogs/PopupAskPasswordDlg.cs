/*
 * Asks for a password in a one-field popup and runs the caller's OK callback only when the typed
 * value equals the expected text passed in DialogParams.Text. The editor gets focus once the panel
 * exists, and the keyboard's done key goes through the same check as the OK button.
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
	class PopupAskPasswordDlg : PopupUIElemetsBaseContext
	{
		CPC.CpcApi.SimpleHandler _EventAfterPassword;

		string _Value;

        PasswordModel _Password;

		public PopupAskPasswordDlg(DialogParams p)
		{
			_EventAfterPassword = p.OKEvent;
			_Value = p.Text;

			string Title = Loc.GetString("Please enter parent password");
            Title = Title.Replace(". ", ".\n");
		}

		public override bool IsCustomFocusElement()
		{
			return true;
		}

		public override string GetCaption()
		{
			return "";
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
			_Password.RequestFocusOnEditor();
		}

		void DoneAndNextEvent()
		{
			DoSelfOK(false);
		}

		public override LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
		{

			// The entry is read and compared before the popup is closed, using plain string
			// equality with the expected value.
			bool bEnter = _Value == _Password.GetValueFromUI();


			// The popup closes whether or not the password matched; a wrong entry just closes it
			// without calling back, and NoClose is returned because the close has already happened
			// here.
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
