/*
 * Base model for the left menu panel caption bar, which carries the back, menu and search actions.
 * It keeps an owner for search and main-menu queries. It subscribes to State.EditModeChanged in
 * the constructor and refreshes through the virtual UpdateState2 and UpdateBackImage. The
 * protected helpers turn back-button keys and button clicks into MainUIManager commands and mode
 * switches, so subclasses only need to wire their controls to them.
 */
using BaseTypes;
using CPC;
using CPC.Actions;
using CPC.Customization;
using CPC.UI;
using CPC.UI.UIChList;
using UIC.UIElemetModels;
namespace UIC.UIManager
{
	public class LeftMenuPanelCaptionModel
	{
		public interface IMenuCaptionPanelOwner
		{
			bool IMenuCaptionPanelOwner_IsSearchMode();
			bool IMenuCaptionPanelOwner_IsMainMenuNow();
			void IMenuCaptionPanelOwner_DoSearchMode();
			bool IMenuCaptionPanelOwner_IsMainActivity();
		}
		protected IMenuCaptionPanelOwner _Owner;

		public LeftMenuPanelCaptionModel (IMenuCaptionPanelOwner o)
		{
			_Owner = o;
			State.EditModeChanged += State_EditModeChanged;
		}
		public virtual void UpdateState2(ELeftPanelMode p, bool isMainMenu, EVideoPanelMode vmp) { }
		protected  virtual void UpdateBackImage(bool resize) { }
		public virtual void SetCaption(string s) { }
		public virtual void UpdateAfterScale() { }
		public virtual bool FocusToBackButton() { return false; }
		public virtual bool IsBackButtonPresent() { return false; }
		public virtual void OnResizeBegin(bool fromTouch) { }
		public virtual void OnResizeEnd() { }
		public virtual void BeforeUpdate() { }
		public virtual void ComitUpdate() { }
		void State_EditModeChanged()
		{
			// Rebuilds the caption from the current menu mode, the owner's main-menu flag and the
			// video panel mode, then redraws the back image without resizing.
			UpdateState2(MainUIManager._m.IUIMainApi_GetMenuMode(), _Owner.IMenuCaptionPanelOwner_IsMainMenuNow(), MainUIManager._m.IUIMainApi_VideoPanel_GetMode());
			UpdateBackImage(false);
		}

		/// <summary>
		/// Remembers whether the last DpadDown press moved focus into the list, so the matching
		/// key-up can be consumed too.
		/// </summary>
		bool _LastDpadDownResult = false;
		protected bool OnBackButton(MyKeycode key, bool isDown)
		{
			// The key is normalized by MyKeycodes.Update before the switch.
			switch (MyKeycodes.Update(key))
			{
				case MyKeycode.DpadUp:
					// DpadUp is handled only with cyclic moving on. Key-down plays a sound and
					// focuses the last item, and both edges return true. Otherwise it falls
					// through and returns false.
					if (UIOptions.bCyclicMoving)
					{
						if (isDown)
						{
							UicApi.Owner.GetUiSoundApi().PlayUp();
							MainUIManager._m.IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.FocusToLastItem);
						}
						return true;
					}
					break;
				case MyKeycode.DpadDown:
				case MyKeycode.PageDown:
					// Trace: key-down sets the flag from the focus command and returns it. A
					// key-up that follows a successful down returns true once and clears the flag.
					// Any other key-up returns the stored false.
					if(_LastDpadDownResult && !isDown) { _LastDpadDownResult = false;return true;}//focus moved to another control but depad/down up some ago
					if (isDown)				
					{
						UicApi.Owner.GetUiSoundApi().PlayDown();
						_LastDpadDownResult = MainUIManager._m.IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.FocusToFirstItem);
					}
					return _LastDpadDownResult;
				// DpadLeft goes up one menu level on key-down. Both edges are consumed.
				case MyKeycode.DpadLeft:
					if (isDown)	
					{
						UicApi.Owner.GetUiSoundApi().PlayLeft();
						MainUIManager._m.IUIMainApi_Back(EBackType.UpToNextMenuLevel, EMenuPanelDialogButton.Unknow, false);
					}
					return true;
			}
			return false;
		}
		protected void _m_OptionsButtonVisibleChangedChanged(bool visible)
		{
			// Refreshes only when the current menu mode is not a none mode.
			if(CPC.UI.LeftPanelMode.IsNone(MainUIManager._m.IUIMainApi_GetMenuMode()) == false)
				UpdateState2(MainUIManager._m.IUIMainApi_GetMenuMode(), MainUIManager.LeftMenuPanelManager.IsMainMenuNow(), MainUIManager._m.IUIMainApi_VideoPanel_GetMode());
		}
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		protected void back_Click2()
		{
            // The back action is queued through Threads_AlwaysAsyncUIRun rather than run inside
            // the click handler.
            CpcApi.Owner.Threads_AlwaysAsyncUIRun(() => { MainUIManager._m.IUIMainApi_Back(EBackType.UpToNextMenuLevel, EMenuPanelDialogButton.Unknow, false); });
		}
		
		protected void _MenuButton_Click()
		{
			MainUIManager a = MainUIManager._m;
			if(a !=null)
			{
				// From the history list, this opens the history context menu. Otherwise the menu
				// depends on the video panel: EPG grids open the grid tools, the EPG list opens
				// the list tools, Teletext opens its own menu, and anything else opens the channel
				// list context. The video panel is left unchanged in every case.
				if (a.IUIMainApi_GetMenuMode() == ELeftPanelMode.ChannelList_History)
				{
					a.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.HistoryContext));
				}
				else
				{
					switch(a.IUIMainApi_VideoPanel_GetMode())
					{
						case EVideoPanelMode.EPG_GridNormal:
						case EVideoPanelMode.EPG_GridTV:
							a.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.EpgToolsMenu_Grid));
							break;
						case EVideoPanelMode.EPG_List:
							a.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.EpgToolsMenu_List));
							break;
						case EVideoPanelMode.Teletext:
							a.IUIMainApi_SwitchMode(ELeftPanelMode.TeletextMenu, EVideoPanelMode.NoChange, new MenuPanelInitParams());
							break;
						default:
							a.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.ChannelListContext));
							break;
					}
				}
			}
		}
		/// <summary>
		/// Search is delegated entirely to the owner.
		/// </summary>
		protected void Search_Click(object s, System.EventArgs ev)
		{
			_Owner.IMenuCaptionPanelOwner_DoSearchMode();
		}

	}
}
