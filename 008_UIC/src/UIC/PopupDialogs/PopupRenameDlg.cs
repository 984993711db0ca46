/*
 * A popup with one text box prefilled with the current name. OK or the keyboard's done key reads
 * the text, closes the popup and passes the new text with the caller's tag to the rename callback.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIElemetModels.ComboBox;

namespace UIC.PopupDialogs
{
	class PopupRenameDlg : PopupUIElemetsBaseContext
	{
        public delegate void OKEventHandler(string newText, object tag);
        
		UicApi.RenameEventHandler _EventAfterText;

		TextBoxModel _Text;

		string _Value;

		object _Tag;

		public PopupRenameDlg(DialogParams p)
		{
            
			_Value = p.Text;
			_EventAfterText = p.RenameEvent;
			// The tag is handed back untouched, together with the new text.
			_Tag = p.Tag;
		}

		public override string GetCaption()
		{
			return "";
		}

		public override void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
		{
			base.InitElemets(state, cr, owner);

			_Text = new TextBoxModel(this, Creater.RootGroup, Loc.GetString("Rename"), _Value, "Text");
			_Text.SetDoneAndNextEventFromKeybaord(DoneAndNextEvent);

		}

		void DoneAndNextEvent()
		{
			DoSelfOK(false);
		}

		public override LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
		{

			// The text is read before the popup closes; when there is no callback, the edit is
			// simply dropped.
			string newText = _Text.GetValueFromUI();

			_PopupOwner.IPopupPopupUIElemetsContextOwner_Close();


			if (_EventAfterText != null)
				_EventAfterText(newText, _Tag);

			return LeftMenuPageModelContext.EResult.NoClose;
		}

	}
}
