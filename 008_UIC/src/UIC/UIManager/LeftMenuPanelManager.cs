/*
 * Keeps track of the left menu panel: which mode it is in, the parameters last applied to it, and
 * the page that handles it. Lifecycle, key and command calls go to that page when one exists.
 * SetMode2 is the central switch. If the mode is unchanged it passes new parameters to the
 * existing page. Otherwise it runs the virtual hooks a subclass overrides to hide, create and show
 * a page, and refreshes the caption model between BeforeUpdate and ComitUpdate. Back presses and
 * menu results pop MenuHistory and ask MainUIManager to switch to the popped entry.
 */
using CPC;
using CPC.Customization;
using CPC.UI;
using CPC.Engines;
using CPC.Actions;

using UIC.UIElemetModels;

namespace UIC.UIManager
{
    public class LeftMenuPanelManager
    {
        public CPC.UI.EVideoPanelMode g_FurureVideoModeInSetMenuMode;
        /// <summary>
        /// Parameters from the last SetMode2 call that took them; null after OnReset, since that
        /// passes null.
        /// </summary>
        private MenuPanelInitParams _LastMenuPanelInitParams;


        /// <summary>
        /// Unknow at construction and after OnReset, so the next SetMode2 with any real mode is
        /// treated as a change.
        /// </summary>
        protected ELeftPanelMode _LeftPanelMode = ELeftPanelMode.Unknow;
        protected BaseLeftPage _MenuPanel = null;
        
        private ELeftPanelMode _PrevMenuPanelMode = ELeftPanelMode.Unknow;
        /// <summary>
        /// Holds the bundle only while OnRestoreInstanceState runs, so code reached through
        /// SetMode2 during a restore can read it; null at all other times.
        /// </summary>
        protected MyBundle _InstanceState = null;

        public LeftMenuPanelManager()
        {
            _LeftPanelMode = ELeftPanelMode.Unknow;
        }

        /// <summary>
        /// The mode and parameters are saved first, then the page, if any, adds its own state to
        /// the same bundle.
        /// </summary>
        public void OnSaveInstanceState(MyBundle state)
        {
            SavedBundleMenuPanelInitParams.SaveInstanceState(state, LeftPanelMode, CurrentMenuPanelParam);
            
            if (_MenuPanel != null)
                _MenuPanel.OnSaveInstanceState(state);
        }

        public void OnRestoreInstanceState(MyBundle state)
        {
            _InstanceState = state;

            MenuPanelInitParams imps = new MenuPanelInitParams();
            // Fills imps through the ref argument and returns the saved mode.
            ELeftPanelMode mode =SavedBundleMenuPanelInitParams.RestoreInstanceState(state, ref imps);
            // isTV is false, so a restore never runs the show animation.
            SetMode2(mode, imps, false);

            _InstanceState = null;
        }

        public ELeftPanelMode LeftPanelMode
        {
            get
            {
                return _LeftPanelMode;
            }
        }

        public MenuPanelInitParams CurrentMenuPanelParam
        {
            get
            {
                return _LastMenuPanelInitParams;
            }
        }

        /// <summary>
        /// Without a page this is never the main menu. When the channel list is the history root,
        /// the main view is the channel list in TV/Radio or EPG mode. Otherwise it is the Menu mode
        /// opened with MainMenu parameters.
        /// </summary>
        public bool IsMainMenuNow()
        {
            if (_MenuPanel == null)
                return false;

            if (CPC.UI.MenuHistory.Item.IsChannelListInRoot())
            {
                return this.LeftPanelMode == ELeftPanelMode.ChannelList_TvRadio || this.LeftPanelMode == ELeftPanelMode.ChannelList_EPG;
            }
            else
            {
                return _LeftPanelMode == ELeftPanelMode.Menu &&
                    _LastMenuPanelInitParams != null &&
                    _LastMenuPanelInitParams.MenuMode == EMenuMode.MainMenu;
            }
        }

        public virtual void UpdateMenuPanelView()
        {
        }

        public bool SendMenuPanelCommand(EMenuPanelCommands cmd)
        {
            // Short-circuits to false when there is no page to take the command.
            return _MenuPanel != null && _MenuPanel.SendMenuPanelCommand(cmd);
        }

        /// <summary>
        /// Portrait gives Bottom with the right-side menu option on, else Bach. Landscape gives
        /// Left with that option on, else Right.
        /// </summary>
        protected  CPC.UI.AnimationManager.EDirection GetAnimationDirection()
        {
            // 0=right, 1=left, 2=top, 3=bottom, -1 = AUTO
            if (DisplayState.IsPortret)
                return CPC.UIOptions.RightMenuMode ? CPC.UI.AnimationManager.EDirection.Bottom : CPC.UI.AnimationManager.EDirection.Bach;
            else
                return CPC.UIOptions.RightMenuMode ? CPC.UI.AnimationManager.EDirection.Left : CPC.UI.AnimationManager.EDirection.Right;
        }

        protected virtual  void DoHideWithAnimation(MenuPanelInitParams imps)
        { }
        protected virtual  void DoAnimationBeforeShow(bool fade) { }
        protected virtual  void DoAnimationAfterShow(bool fade) { }
        

        /// <summary>
        /// Takes the light path only when the mode is unchanged, is not a None mode, and the
        /// parameters do not force a reset. On that path the existing page just gets the new
        /// parameters.
        /// </summary>
        public void SetMode2(ELeftPanelMode mode, CPC.UI.MenuPanelInitParams imps, bool isTV)
        {
            if (mode == _LeftPanelMode && !CPC.UI.LeftPanelMode.IsNone(mode) && (imps==null || !imps.ForceLeftPanelReset))
            {
                if (_MenuPanel != null)
                {
                    if (imps == null)
                        ProgDvbCommon.UILog.Log("Not params in UpdateUpdateParams");
                    else 
                    {
                        this._LastMenuPanelInitParams = imps;
                        _MenuPanel.OnUpdateOfParameter(imps);
                    }
                }
            }
            else
            {
                // Search mode in the channel list is stopped before any panel change.
                CPC.UI.UIChList.State.DoOnStopSearchMode(false);

                this._LastMenuPanelInitParams = imps;

                this._PrevMenuPanelMode = _LeftPanelMode;
                bool fade = false;
                // Animates only when coming from a None mode on TV. For example, None to Menu with
                // isTV true animates, but Menu to an Options page never does.
                bool useAnimation = CPC.UI.LeftPanelMode.IsNone(_LeftPanelMode) & isTV;



                // The new mode is stored before the switch. So the check below compares the
                // requested mode, and the hide animation runs only for None, not NoneButHiding, on
                // TV with a page present.
                _LeftPanelMode = mode; 

                MainUIManager.LeftMenuPanelCaptionModel.BeforeUpdate();

                switch (mode)
                {
                    case CPC.UI.ELeftPanelMode.None:
                    case CPC.UI.ELeftPanelMode.NoneButHiding:
                        useAnimation = false;

                        if (isTV && _MenuPanel != null && _LeftPanelMode != ELeftPanelMode.NoneButHiding)
                        {
                            // Records that a hide is in progress while DoHideWithAnimation runs.
                            this._PrevMenuPanelMode = ELeftPanelMode.NoneButHiding;
                        
                            DoHideWithAnimation(imps);
                        }
                        else
                            CreateAndSetPanel(ELeftPanelMode.None, null);

                        break;
                    default:
                        if (useAnimation)
                            DoAnimationBeforeShow(fade);
                        CreateAndSetPanel(mode, imps);
                        break;

                }
                // When no animation ran, the page is told directly that showing has finished.
                if (useAnimation)
                {
                    DoAnimationAfterShow(fade);
                }
                else
                {
                    if (_MenuPanel != null)
                    {
                        _MenuPanel.OnAfterShowAnimation();
                    }
                }


                // The caption is rebuilt from the new mode, the main-menu check and the current
                // video panel mode, then committed in one update.
                MainUIManager.LeftMenuPanelCaptionModel.UpdateState2(mode, this.IsMainMenuNow(), MainUIManager._m.IUIMainApi_VideoPanel_GetMode());
                MainUIManager.LeftMenuPanelCaptionModel.ComitUpdate();                

            }
        }

        protected virtual void CreateAndSetPanel(ELeftPanelMode mode, MenuPanelInitParams imps)
        {
        }

        protected virtual void DoSetMenuPanel(BaseLeftPage panel)
        {
        }

        public void OnResume()
        {
        }

        public void OnVideoPanelChanged(EVideoPanelMode mode, ChList.Node node)
        {            
            if (_MenuPanel != null) _MenuPanel.OnVideoPanelChanged(mode, node);
        }

        public virtual void SetMenuCaption(string s)
        {
        }

        public virtual void AfterRefreshChannelList()
        {
        }

        public void OnDestroy()
        {
            if (_MenuPanel != null) _MenuPanel.OnDestroy();   
        }
    
        public void OnReset()
        {
            // Switching to None always takes the full path, because None modes never take the
            // light path.
            SetMode2(ELeftPanelMode.None, null, false);

            _LeftPanelMode = ELeftPanelMode.Unknow;
        }

        /// <summary>
        /// Returns to the previous history entry and attaches the result to its parameters so that
        /// page can read it. If the history is empty, nothing happens.
        /// </summary>
        public void ApplyMenuPanelResult(MenuPanelResult mr)
        {
            MenuHistory.Item item = MenuHistory.PopPrevState();
            if (item != null)
            {
                CPC.UI.MenuPanelInitParams par = item.MenuPanelInitParams;
                if (par != null)
                    par.Result = mr;

                EVideoPanelMode mod = CPC.UI.EVideoPanelMode.NoChange;

                // The entry's video mode is restored only when the video panel is currently
                // NoneExt and the entry had a different mode. Otherwise the video panel is left
                // unchanged.
                if (MainUIManager._m.IUIMainApi_VideoPanel_GetMode() == CPC.UI.EVideoPanelMode.NoneExt
                    && item.VideoPanelMode != CPC.UI.EVideoPanelMode.NoneExt)
                {
                    mod = item.VideoPanelMode;
                }
                MainUIManager._m.IUIMainApi_SwitchMode(item.MenuPanelMode, mod, par);
            }
        }

        public bool OnMenuButton()
        {
            if (_MenuPanel == null) 
                return false;

            return _MenuPanel.OnMenuButton();
        }

        public bool IsReservThisKey(MyKeycode key)
        {
            if (_MenuPanel == null) 
                return false;

            return _MenuPanel.IsReservThisKey(key);
        }

        /// <summary>
        /// The page gets the first chance to consume the press. After that the history is popped.
        /// If the popped entry is the root and the main menu is showing, false is returned, and the
        /// entry stays popped.
        /// </summary>
        public bool OnBackPressed(EMenuPanelDialogButton btn, bool isHardwareKey)
        {
            if (_MenuPanel != null && _MenuPanel.OnBackPressed(btn, isHardwareKey))
                return true;
            
            MenuHistory.Item item = MenuHistory.PopPrevState();
            if (item != null)
            {
                ELeftPanelMode currMode = MainUIManager._m.IUIMainApi_GetMenuMode();
                EVideoPanelMode videoMode = MainUIManager._m.IUIMainApi_VideoPanel_GetMode();

                // Customization sees the popped entry, the video mode and the current menu mode
                // before any switch is made.
                CPC.Customization.Manager.Current.OnBackPressed(item, videoMode, currMode);

                bool b1 = item.IsRoot() && IsMainMenuNow();

                if (b1)
                    return false;

                videoMode = item.VideoPanelMode;

                switch (currMode)
                {
                    case CPC.UI.ELeftPanelMode.Options_Controls:
                    case CPC.UI.ELeftPanelMode.Options_Player:
                    case CPC.UI.ELeftPanelMode.Options_Codecs:
                    case CPC.UI.ELeftPanelMode.Options_Timeshift:
                    case CPC.UI.ELeftPanelMode.Options_Record:
                    case CPC.UI.ELeftPanelMode.Options_UI:
                    case CPC.UI.ELeftPanelMode.Options_ChannelList:
                    case CPC.UI.ELeftPanelMode.Options_Video:
                    case CPC.UI.ELeftPanelMode.Options_Audio:
                    case CPC.UI.ELeftPanelMode.ExportImport:
                    case CPC.UI.ELeftPanelMode.Options_Debug:
                    case CPC.UI.ELeftPanelMode.Options_Debug_MediaCodecs:
                        // On OK from an Options page, if nothing is playing but the stored
                        // playback parameters mark a playback, the menu closes, the video goes to
                        // NoneExt and that channel restarts with its info shown. Other exits from
                        // these pages force NoneExt.
                        if (btn == EMenuPanelDialogButton.OK)
                        {                            
                            var par = CPC.Engines.Main.GetCurrentPlaybackParams();
                            if (!CPC.Engines.Main.IsAnyPlayback() && par != null && par.IsPlayback)
                            {
                                MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoneExt, new CPC.UI.MenuPanelInitParams());
                                par.bForceShowChannelInfo = true;
                                CPC.Engines.Main.SetCurrentChannel(par);
                                return true;
                            }
                        }
                        videoMode = EVideoPanelMode.NoneExt;
                        break;
                }
                
                // b4 is true for NoneNone or NoneExt. When the playback state equals b4, the video
                // mode is left unchanged. For example, NoneExt while playing gives NoChange, and
                // Video2 while stopped gives NoChange, but Video2 while playing switches to
                // Video2.
                switch (videoMode)
                {
                    case CPC.UI.EVideoPanelMode.Video2:
                    case CPC.UI.EVideoPanelMode.RadioOnRight:
                    case CPC.UI.EVideoPanelMode.RadioOnTop2:
                    case CPC.UI.EVideoPanelMode.NoneNone:
                    case CPC.UI.EVideoPanelMode.NoneExt:
                        bool b5;
                        if (videoMode != CPC.UI.EVideoPanelMode.NoneNone)
                            b5 = videoMode == CPC.UI.EVideoPanelMode.NoneExt;
                        else
                            b5 = true;
                        bool b4 = b5;
                        bool b3 = PlaybackPanelManager._m.IsPlayback == b4;
                        if (b3)
                            videoMode = CPC.UI.EVideoPanelMode.NoChange;
                        break;
                }

                // Switches to the popped entry's mode with its own parameters, and the press
                // counts as handled.
                MainUIManager._m.IUIMainApi_SwitchMode(item.MenuPanelMode, videoMode, item.MenuPanelInitParams);                
                
                return true;
            }
            return false;
        }
    }
}
