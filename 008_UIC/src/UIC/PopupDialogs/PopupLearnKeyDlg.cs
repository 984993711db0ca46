/*
 * Waits for the user to press a key or remote-control button and hands it to the BindKeyItemModel
 * it was opened for. InitElemets subscribes to the two global hooks in ActionsManager. The first
 * accepted event unsubscribes both, then closes the popup on the UI thread and reports the key.
 * The Clear button clears the binding instead.
 */
using System.Text;
using UIC.UIElemetModels.ComboBox;
using UIC.LeftMenuPages;
using CPC;
using CPC.Actions;
using UIC.UIElemetModels;


namespace UIC.PopupDialogs
{
	class PopupLearnKeyDlg : PopupUIElemetsBaseContext
	{

		BindKeyItemModel _BindKeyItemModel;

		LabelModel _Text;

		public PopupLearnKeyDlg(DialogParams p)
		{
			_BindKeyItemModel = p._BindKeyItemModel;
		}

		public override string GetCancelCaption()
		{
			return Loc.GetString("Button_Clear");
		}

		public override string GetCaption()
		{
			return Loc.GetString("Wait for an Event");
		}

		public override void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
		{
			base.InitElemets(state, cr, owner);

			_Text = new LabelModel(this, Creater.RootGroup, Loc.GetString("Press a key"), true, true, false);
            ActionsManager.GlobalKeyHookEvent += ActionsManager_GlobalKeyHookEvent;
            ActionsManager.GlobalRcKeyHookEvent += ActionsManager_GlobalRcKeyHookEvent;
		}

        void ClearEvents()
        {
           	ActionsManager.GlobalKeyHookEvent -= ActionsManager_GlobalKeyHookEvent;
            ActionsManager.GlobalRcKeyHookEvent -= ActionsManager_GlobalRcKeyHookEvent;
        }

        bool ActionsManager_GlobalRcKeyHookEvent(string rckey)
        {
            ClearEvents();
            UicApi.Owner.Threads_UIRun(() =>
                {
                    _PopupOwner.IPopupPopupUIElemetsContextOwner_Close();
                    _BindKeyItemModel.OnLearnRcKey(rckey);
                });
            return true;
        }

        bool ActionsManager_GlobalKeyHookEvent(MyKeycode key, bool isDown)
        {
            // Keys with none of the NOT_SYSKEY bits set are passed on rather than captured.
            if ((key & (MyKeycode.NOT_SYSKEY)) == 0)
                return false;

            // For any action that is not an audio action, arrow, OK and back keys are passed on
            // rather than learned.
            if (_BindKeyItemModel._Action.GetActionType() != ProgDvbCommon.Actions.EActionType.eAudio)
            {
                if (MyKeycodes.IsArrowKey2(key) || MyKeycodes.IsOKKey(key))
                    return false;

                if (MyKeycodes.IsBackKey(key))
                    return false;
            }

            // Only the press is learned; a release is still consumed by returning true.
            if (isDown)
            {
                ClearEvents();
                UicApi.Owner.Threads_UIRun(() =>
                {
                    _PopupOwner.IPopupPopupUIElemetsContextOwner_Close();
                    _BindKeyItemModel.OnLearnKey(key);
                });
            }
            return true;
        }

		public override bool OnCancel()
		{
			_BindKeyItemModel.OnClear();
			return true;
		}

		public override void BeforeDestory()
		{
			// Unhooks on every close path, including Clear and closes where no key arrived.
			ClearEvents();
		}

	}
}
