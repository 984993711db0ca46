/*
 * Coordinates the main screen's left menu panel and video panel. A single shared instance
 * implements the UI main API and the caption-panel owner callbacks, and works through static
 * manager fields that its methods dereference, so those fields must be assigned first. Mode
 * changes go through IUIMainApi_SwitchMode, which normalizes the requested left-panel and video
 * modes, applies them inside one layout update and records them in menu history. Key input enters
 * through DispatchKeyEvent, which passes each key down an ordered chain of handlers and stops at
 * the first one that claims it. InitActivity must run before DispatchKeyEvent or IUIMainApi_Back
 * reach the callback object they call.
 */
using System;
using System.Text;
using BaseTypes;
using ProgDvbCommon;

namespace UIC.UIManager
{
    public class MainUIManager:CPC.UI.IUIMainApi , LeftMenuPanelCaptionModel.IMenuCaptionPanelOwner
    {
        /// <summary>
        /// The single shared instance; Main_OnVideoVideoRequest reads it back through this field
        /// rather than using this.
        /// </summary>
        public static MainUIManager _m = new MainUIManager();

        /// <summary>
        /// Callbacks supplied by the hosting activity, so key and back handling can ask about focus
        /// and dismiss message boxes without touching the view layer directly.
        /// </summary>
        public interface IDispatchKeyEventBack
        {
            /// <summary>
            /// When true, DispatchKeyEvent lets every key except a back key go unhandled.
            /// </summary>
            bool DispatchKeyEvent_IsTextInFocus();
            /// <summary>
            /// When true, arrow and page keys first move focus to the caption back button or to the
            /// first menu item, and then continue down the chain.
            /// </summary>
            bool DispatchKeyEvent_NotFocused();
            /// <summary>
            /// IUIMainApi_Back calls this before its other handlers; a true result consumes the
            /// back press.
            /// </summary>
            bool DispatchKeyEvent_TryHideMessageBoxes();
        }
        /// <summary>
        /// Null until InitActivity runs; DispatchKeyEvent and IUIMainApi_Back call it directly.
        /// </summary>
        private IDispatchKeyEventBack _DispatchKeyEventBack = null;
        public void InitActivity(IDispatchKeyEventBack act)
        {
            this._DispatchKeyEventBack = act;
        }

        public static LeftMenuPanelManager LeftMenuPanelManager;
        public static VideoPanelManager VideoPanelManager;
        public static ChannelSearchManager ChannelSearchManager;
        public static PanelsLayoutManager PanelsLayout;

        public static LeftMenuPanelCaptionModel LeftMenuPanelCaptionModel;

        /// <summary>
        /// Created eagerly; every mode switch and every dispatched key calls OnKeyEvent on it.
        /// </summary>
        public static AutoHideMenuPanel AutoHideMenuPanel = new AutoHideMenuPanel();

        /// <summary>
        /// Assigning a window immediately applies the topmost option to it, so the new window
        /// matches CPC.UIOptions.bTopmostWindow without a separate call.
        /// </summary>
        public static IAppMainWindow AppMainWindow
        {
            get
            {
                return _AppMainWindow;
            }
            set
            {
                _AppMainWindow = value;
                _AppMainWindow.IAppMainWindow_SetTopmost(CPC.UIOptions.bTopmostWindow);
            }
        }
        /// <summary>
        /// Starts as an EmptyAppMainWindow instance, so the getter has a value before any window is
        /// assigned.
        /// </summary>
        private static IAppMainWindow _AppMainWindow = new EmptyAppMainWindow();


        /// <summary>
        /// Returns to the current channel and clears menu history, returning false when nothing was
        /// opened. With playback running it switches to Video2 with no left panel, unless the video
        /// panel is in a radio layout. Without playback it plays the channel list's current node if
        /// that node is a WS or KT channel, and otherwise the engine's current channel.
        /// </summary>
        public bool OpenCurrentChannelAndClearDialogHistory()
        {
            if (CPC.Engines.Main.IsAnyPlayback())
            {
                // In the radio layouts nothing changes, and false tells the caller so.
                if (MainUIManager.VideoPanelManager.VideoPanelMode == CPC.UI.EVideoPanelMode.RadioOnRight ||
                    MainUIManager.VideoPanelManager.VideoPanelMode == CPC.UI.EVideoPanelMode.RadioOnTop2)
                    return false;
                else
                {
                    this.IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.None, CPC.UI.EVideoPanelMode.Video2, new CPC.UI.MenuPanelInitParams());
                    // Cleared after SwitchMode, so the history entry that SwitchMode has just
                    // pushed is dropped as well.
                    CPC.UI.MenuHistory.Clear();
                    return true;
                }
            }
            else
            {
                // The list's selected node is tried before the engine's current channel; only
                // these two node types are started from the node itself.
                ChList.Node curNode = CPC.UI.UIChList.State.CurrentNode;

                if (curNode != null)
                {
                    if (curNode.Type == ChList.Node.EType.WSChannel || curNode.Type == ChList.Node.EType.KTChannel)
                    {
                        // Panels switch before the channel is set, and history is cleared last,
                        // for the same reason as in the playback branch.
                        this.IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.None, CPC.UI.EVideoPanelMode.NoneExt, new CPC.UI.MenuPanelInitParams());
                        CPC.Engines.SetChannelParams sp = new CPC.Engines.SetChannelParams(curNode, false);
                        CPC.Engines.Main.SetCurrentChannel(sp);
                        CPC.UI.MenuHistory.Clear();
                        return true;
                    }
                }
                // Fallback when there is no node or the node is not one of the two channel types:
                // the engine's current channel is reopened by its ID.
                BaseTypes.Channel ch = CPC.Engines.Main.GetCurrentChannel();
                if (ch != null)
                {
                    this.IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.None, CPC.UI.EVideoPanelMode.NoneExt, new CPC.UI.MenuPanelInitParams());
                    CPC.Engines.SetChannelParams sp = CPC.Engines.SetChannelParams.ParamsForChannelID(ch.m_ID, false);
                    CPC.Engines.Main.SetCurrentChannel(sp);
                    CPC.UI.MenuHistory.Clear();
                    return true;
                }
                else
                    return false;
            }
        }
        #region IUIMainApi


        /// <summary>
        /// Null or empty captions are ignored, so the previous caption stays.
        /// </summary>
        public void IUIMainApi_SetMenuCaption(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                LeftMenuPanelCaptionModel.SetCaption(s);
            }
        }

        /// <summary>
        /// The video panel gets the menu button first; the left menu panel handles it only when the
        /// video panel returns false.
        /// </summary>
        public void IUIMainApi_DoContextMenu()
        {
            if (!MainUIManager.VideoPanelManager.OnMenuButton())
            {
                MainUIManager.LeftMenuPanelManager.OnMenuButton();
            }
        }
        public void IUIMainApi_ClearDialogHistory()
        {
            CPC.UI.MenuHistory.Clear();
        }

        /// <summary>
        /// Central mode change. The requested pair is normalized in steps: a recording blocks
        /// NoneExt, radio is adjusted for orientation, FullscreenSwitch is resolved, command menus
        /// force their video panel, and stale EPG or Scheduler panels are dropped. The result is
        /// then applied between BeginLayoutUpdate and ComitLayoutUpdate. imps may be null and is
        /// passed through unchanged.
        /// </summary>
        public void IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode panelmode, CPC.UI.EVideoPanelMode vmode, CPC.UI.MenuPanelInitParams imps = null)
        {
            if (Tools.Log.bEnabledLogs) UILog.Log(string.Format("Switch mode to {0}/{1}", panelmode.ToString(), vmode.ToString()));

            // A mode switch counts as activity for the auto-hide panel, the same as a key press.
            AutoHideMenuPanel.OnKeyEvent();

            // While any recording is running, a request for NoneExt shows an error box and changes
            // nothing, not even menu history.
            if (CPC.Engines.Main.IsAnyRecords())
            {
                if (vmode == CPC.UI.EVideoPanelMode.NoneExt)
                {
                    UIC.PopupDialogs.MessageBox.ShowMessageBox(CPC.Loc.GetString("Caption_Error"),
                        CPC.Loc.GetString("It is impossible to stop the channel during record"), null);
                    return;
                }
            }



            // RadioOnTop2 is kept only in portrait; otherwise RadioOnRight is used.
            if (vmode == CPC.UI.EVideoPanelMode.RadioOnTop2 && !CPC.UI.DisplayState.IsPortret)
            {
                vmode = CPC.UI.EVideoPanelMode.RadioOnRight;
            }

            // FullscreenSwitch always ends as NoChange for the video. With no left panel open, the
            // requested panel opens over the video. If the requested panel is already open with
            // the same params, the left panel closes instead. Example: ChannelList_TvRadio is open
            // and the same panel with the same params is requested, so panelmode becomes None and
            // the list closes.
            if (vmode == CPC.UI.EVideoPanelMode.FullscreenSwitch)
            {
                if (CPC.UI.LeftPanelMode.IsNone(MainUIManager.LeftMenuPanelManager.LeftPanelMode))
                {
                    vmode = CPC.UI.EVideoPanelMode.NoChange;
                }
                else
                {
                    if (CPC.UI.MenuPanelInitParams.IsSame(panelmode, MainUIManager.LeftMenuPanelManager.CurrentMenuPanelParam, imps))
                    {
                        panelmode = CPC.UI.ELeftPanelMode.None;
                        vmode = CPC.UI.EVideoPanelMode.NoChange;
                    }
                    else
                    {
                        vmode = CPC.UI.EVideoPanelMode.NoChange;
                    }
                }
            }

            // Any resize in progress is finished before the layout changes.
            if (PanelsLayout.bIsReasizeMode)
                PanelsLayout.OnEndResize();


            // The three command menus force their matching video panel, overriding any video mode
            // worked out above.
            if (panelmode == CPC.UI.ELeftPanelMode.TeletextMenu)
                vmode = CPC.UI.EVideoPanelMode.Teletext;

            if (panelmode == CPC.UI.ELeftPanelMode.SchedulerCommandsMenu)
                vmode = CPC.UI.EVideoPanelMode.Scheduler;

            if (panelmode == CPC.UI.ELeftPanelMode.ChannelsRelationsCommandMenu)
                vmode = CPC.UI.EVideoPanelMode.ChannelsRelations;


            // Opening the menu while the video panel is NoneNone and no video change is requested
            // moves the video panel to NoneExt.
            if (panelmode == CPC.UI.ELeftPanelMode.Menu)
            {
                if (MainUIManager.VideoPanelManager.VideoPanelMode == CPC.UI.EVideoPanelMode.NoneNone && vmode == CPC.UI.EVideoPanelMode.NoChange)
                    vmode = CPC.UI.EVideoPanelMode.NoneExt;
            }

            // When the video mode is left unchanged, an EPG video panel survives only with the
            // ChannelList_EPG or Menu left panel, and Scheduler only with the three command menus;
            // otherwise both fall back to NoneExt. Example: an EPG panel is shown and
            // ChannelList_TvRadio is requested with NoChange, so vmode becomes NoneExt.
            if (vmode == CPC.UI.EVideoPanelMode.NoChange)
            {
                if (CPC.UI.VideoPanelMode.IsEpgPanel(MainUIManager.VideoPanelManager.VideoPanelMode) && panelmode != CPC.UI.ELeftPanelMode.ChannelList_EPG && panelmode != CPC.UI.ELeftPanelMode.Menu)
                {
                    vmode = CPC.UI.EVideoPanelMode.NoneExt;
                }
                if (MainUIManager.VideoPanelManager.VideoPanelMode == CPC.UI.EVideoPanelMode.Scheduler && panelmode != CPC.UI.ELeftPanelMode.TeletextMenu && panelmode != CPC.UI.ELeftPanelMode.SchedulerCommandsMenu
                    && panelmode != CPC.UI.ELeftPanelMode.ChannelsRelationsCommandMenu)
                {
                    vmode = CPC.UI.EVideoPanelMode.NoneExt;
                }
            }

            // Uses the effective video mode, which is the current one when NoChange is requested.
            // The two EPG grid modes allow only the Menu left panel, and any other requested panel
            // becomes None.
            CPC.UI.EVideoPanelMode targetVideoMode = vmode == CPC.UI.EVideoPanelMode.NoChange ? MainUIManager.VideoPanelManager.VideoPanelMode : vmode;
            if ((targetVideoMode == CPC.UI.EVideoPanelMode.EPG_GridNormal || targetVideoMode == CPC.UI.EVideoPanelMode.EPG_GridTV) && panelmode != CPC.UI.ELeftPanelMode.Menu)
            {
                panelmode = CPC.UI.ELeftPanelMode.None;
            }

            // An explicit video mode decides the channel list's EPG mode. With NoneExt or
            // NoChange, the two channel-list panels decide it, and any other panel leaves it as it
            // is.
            if (vmode != CPC.UI.EVideoPanelMode.NoneExt && vmode != CPC.UI.EVideoPanelMode.NoChange)
            {
                CPC.UI.UIChList.State.SetEpgMode(CPC.UI.VideoPanelMode.IsEpgPanel(vmode));
            }
            else if (panelmode == CPC.UI.ELeftPanelMode.ChannelList_TvRadio)
                CPC.UI.UIChList.State.SetEpgMode(false);
            else if (panelmode == CPC.UI.ELeftPanelMode.ChannelList_EPG)
                CPC.UI.UIChList.State.SetEpgMode(true);

            if (Tools.Log.bEnabledLogs) UILog.Log(string.Format("Result switch mode to {0}/{1}", panelmode.ToString(), vmode.ToString()));
            {
                PanelsLayout.BeginLayoutUpdate();
                PanelsLayout.StopLayoutCalculation();

                // Recomputed after all normalizations. It is stored on the left panel manager
                // before SetMode2 runs, while VideoPanelManager still reports the old mode.
                CPC.UI.EVideoPanelMode ScreenVideoMode = vmode == CPC.UI.EVideoPanelMode.NoChange ? MainUIManager.VideoPanelManager.VideoPanelMode : vmode;
                MainUIManager.LeftMenuPanelManager.g_FurureVideoModeInSetMenuMode = ScreenVideoMode;
                // The third argument is true only when Video2 is both the current and the target
                // mode.
                MainUIManager.LeftMenuPanelManager.SetMode2(panelmode, imps, ScreenVideoMode == CPC.UI.EVideoPanelMode.Video2 && MainUIManager.VideoPanelManager.VideoPanelMode == CPC.UI.EVideoPanelMode.Video2);

                // With NoChange, the video panel and the background manager are left untouched.
                if (vmode != CPC.UI.EVideoPanelMode.NoChange)
                {
                    MainUIManager.VideoPanelManager.SetMode(vmode, imps);

                    UicApi.Owner.BackgroudManager_OnChangeMode(MainUIManager.VideoPanelManager.VideoPanelMode);
                }

                // History always receives the effective modes, even when the video side did not
                // change.
                CPC.UI.MenuHistory.PushCurrentSate(panelmode, ScreenVideoMode, imps);

                ChList.Node channl = null;
                MainUIManager.LeftMenuPanelManager.OnVideoPanelChanged(MainUIManager.VideoPanelManager.VideoPanelMode, channl);

                PanelsLayout.ResumeLayoutCalculation();

                PanelsLayout.AfterMainActivitySetModeAndRecalculationLayout(MainUIManager.VideoPanelManager.VideoPanelMode);
                {
                    // Reduces to this: right-menu mode is on and the video panel is an EPG panel,
                    // Scheduler or ChannelsRelations. The channel list's left eq-back flag is its
                    // inverse. Example: with right-menu mode on and Scheduler shown, the flag is
                    // false; with right-menu mode off, it is always true.
                    bool EnableFeqBackMode = CPC.UIOptions.RightMenuMode && (!(!CPC.UI.VideoPanelMode.IsEpgPanel(MainUIManager.VideoPanelManager.VideoPanelMode) && MainUIManager.VideoPanelManager.VideoPanelMode != CPC.UI.EVideoPanelMode.Scheduler)
                        || MainUIManager.VideoPanelManager.VideoPanelMode == CPC.UI.EVideoPanelMode.ChannelsRelations);
                    CPC.UI.UIChList.State.bEnableLeftEqBackMode = !EnableFeqBackMode;
                }
                PanelsLayout.ComitLayoutUpdate();
            }

            // After the commit, the Playback tooltip event fires whenever Video2 was requested or
            // the left panel ends up closed.
            if (vmode == CPC.UI.EVideoPanelMode.Video2 || CPC.UI.LeftPanelMode.IsNone(panelmode))
            {
                CPC.UI.TooltipsManager._m.OnEvent(CPC.UI.TooltipsManager.EID.Playback, null);

            }
        }


        public CPC.UI.ELeftPanelMode IUIMainApi_GetMenuMode()
        {
            return MainUIManager.LeftMenuPanelManager.LeftPanelMode;
        }



        /// <summary>
        /// Resize is handled here by starting resize mode and always reports success; every other
        /// command goes to the left panel, whose result is returned.
        /// </summary>
        public bool IUIMainApi_SendMenuPanelCommand(CPC.UI.EMenuPanelCommands cmd)
        {
            if (cmd == CPC.UI.EMenuPanelCommands.Resize)
            {
                PanelsLayout.OnBeginResize(false);
                return true;
            }
            else
            {
                return MainUIManager.LeftMenuPanelManager.SendMenuPanelCommand(cmd);
            }
        }
        /// <summary>
        /// Silently ignored until VideoPanelManager is assigned.
        /// </summary>
        public void IUIMainApi_SendVideoPanelCommand(CPC.UI.EVideoPanelsCommands cmd)
        {
            if (MainUIManager.VideoPanelManager != null)
            {
                MainUIManager.VideoPanelManager.SendVideoPanelCommand(cmd);
            }
        }


        /// <summary>
        /// A submenu is reported only for the Menu panel with params; every other case gives
        /// EMenuMode.None.
        /// </summary>
        public CPC.UI.EMenuMode IUIMainApi_GetMenuSubMode()
        {
            if (MainUIManager.LeftMenuPanelManager.LeftPanelMode == CPC.UI.ELeftPanelMode.Menu && MainUIManager.LeftMenuPanelManager.CurrentMenuPanelParam != null)
            {
                return MainUIManager.LeftMenuPanelManager.CurrentMenuPanelParam.MenuMode;
            }
            else
            {
                return CPC.UI.EMenuMode.None;
            }
        }




        public int IUIMainApi_GetEpgChListPanelWidth()
        {
            return MainUIManager.PanelsLayout.GetEpgChListPanelWidth();
        }


        public int IUIMainApi_GetChListPanelWidth()
        {
            return MainUIManager.PanelsLayout.GetChListPanelWidth();
        }


        public bool IUIMainApi_IsSearchMode()
        {
            return MainUIManager.ChannelSearchManager.IsSeachModeVisible();
        }



        public void IUIMainApi_DoSearch()
        {
            CommonDoSearch(CPC.Actions.MyKeycode.Search, null);
        }
        /// <summary>
        /// Shared by the Search command and by digit or letter keys from DispatchKeyEvent. EPG and
        /// Scheduler video panels get their own search command. Otherwise the channel list that
        /// matches bEpgMode is opened if it is not already the left panel, and the key is forwarded
        /// to the search manager.
        /// </summary>
        private void CommonDoSearch(CPC.Actions.MyKeycode key, object KeyEvent)
        {
            if (CPC.UI.VideoPanelMode.IsEpgPanel(MainUIManager.VideoPanelManager.VideoPanelMode) || MainUIManager.VideoPanelManager.VideoPanelMode == CPC.UI.EVideoPanelMode.Scheduler)
            {
                IUIMainApi_SendVideoPanelCommand(CPC.UI.EVideoPanelsCommands.SearchMode);
            }
            else
            {
                CPC.UI.ELeftPanelMode SearchPanelMode = CPC.UI.UIChList.State.bEpgMode ? CPC.UI.ELeftPanelMode.ChannelList_EPG : CPC.UI.ELeftPanelMode.ChannelList_TvRadio;
                // When search by number is hidden by customization, keys only continue a search
                // that is already visible and never start one.
                if (CPC.Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.SearchByNumber))
                {
                    if (!IUIMainApi_IsSearchMode()) return;
                }

                if (IUIMainApi_GetMenuMode() != SearchPanelMode)
                {
                    // The list is opened with BoolParam set to true when it is opened for search.
                    CPC.UI.MenuPanelInitParams mpi = new CPC.UI.MenuPanelInitParams();
                    mpi.BoolParam = true;
                    IUIMainApi_SwitchMode(SearchPanelMode, CPC.UI.EVideoPanelMode.NoChange, mpi);
                }

                // Forwarded through Threads_AlwaysAsyncUIRun instead of inline; key and KeyEvent
                // are captured by the lambda.
                UicApi.Owner.Threads_AlwaysAsyncUIRun(() =>
               {
                   UILog.Log(" >OnSearchButton");
                   ChannelSearchManager.OnSearchButton2(key, KeyEvent);
               });
            }

        }

        public void IUIMainApi_ApplyMenuPanelResult(CPC.UI.MenuPanelResult mr)
        {
            MainUIManager.LeftMenuPanelManager.ApplyMenuPanelResult(mr);
        }

        /// <summary>
        /// After a scale change, only the video panel and the caption model are updated here.
        /// </summary>
        public void IUIMainApi_ApplyNewScale()
        {
            MainUIManager.VideoPanelManager.UpdateAfterScale();
            MainUIManager.LeftMenuPanelCaptionModel.UpdateAfterScale();
        }


        /// <summary>
        /// Back handling in priority order. First it leaves channel list edit mode, then closes
        /// message boxes, then handles Video2 specially. After that search, the video panel and the
        /// left panel may each consume the press. If none does, Normal opens the close-application
        /// dialog, and other types restore playback or close the left panel over video.
        /// </summary>
        public void IUIMainApi_Back(CPC.UI.EBackType bt, CPC.UI.EMenuPanelDialogButton btn = CPC.UI.EMenuPanelDialogButton.Unknow, bool isHardwareButton = false)
        {
            // Ignored until VideoPanelManager is assigned.
            if (MainUIManager.VideoPanelManager == null) return;

            // NormalAndNoCloseMessageBox acts as Normal, except that open message boxes are not
            // offered the press.
            bool noCloseMessageBoxes = false;
            if (bt == CPC.UI.EBackType.NormalAndNoCloseMessageBox)
            {
                bt = CPC.UI.EBackType.Normal;
                noCloseMessageBoxes = true;
            }
            // Leaving edit mode takes the whole back press, and nothing else runs.
            if (CPC.UI.UIChList.State.bEditMode)
            {
                CPC.UI.UIChList.State.SetEditMode(false);
            }
            else
            {

                if (!noCloseMessageBoxes)
                {
                    if (_DispatchKeyEventBack.DispatchKeyEvent_TryHideMessageBoxes())
                    {
                        return;
                    }
                }

                // UpToNextMenuLevel skips the Video2 shortcut and goes straight to the handler
                // chain.
                if (bt != CPC.UI.EBackType.UpToNextMenuLevel)
                {
                    if (MainUIManager.VideoPanelManager.VideoPanelMode == CPC.UI.EVideoPanelMode.Video2) //fullscreene mode
                    {
                        if (CPC.UI.LeftPanelMode.IsNone(MainUIManager.LeftMenuPanelManager.LeftPanelMode))
                        {
                            // With nothing over the video, the OSD may take the press. Otherwise
                            // back opens the context menu or the EPG/TV list, depending on
                            // bChannelListOnFirstTap, and never reaches the exit dialog.
                            if (CPC.OSD.BaseOSDManager._mBase.OnBackPressed()) return;

                            if (CPC.UI.VideoTapMode.bChannelListOnFirstTap)
                            {
                                IUIMainApi_DoContextMenu();
                            }
                            else
                            {
                                CPC.UI.MenuPanels.MenuPanelFunctions.ShowEpgOrTvChannelList();
                            }
                            return;
                        }
                        else   //not fullscreene mode
                        {
                            // With a left panel over Video2, back first closes search and
                            // otherwise closes the panel, keeping the video as it is.
                            if (ChannelSearchManager.BackPressed()) return;
                            IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.None, CPC.UI.EVideoPanelMode.NoChange, null);
                            return;
                        }
                    }
                }
                // The order is search, then the video panel, then the left panel; the first to
                // return true consumes the press.
                if (ChannelSearchManager.BackPressed()) return;
                if (MainUIManager.VideoPanelManager.OnBackPressed2(bt, isHardwareButton)) return;

                if (MainUIManager.LeftMenuPanelManager.OnBackPressed(btn, isHardwareButton)) return;

                // A Normal back that no handler took opens the close-application dialog.
                if (bt == CPC.UI.EBackType.Normal)
                {
                    UIC.PopupDialogs.MessageBox.CloseApplicationDialog();
                }
                else
                {
                    // Without playback, the last playback params that were not stopped restart
                    // playback with channel info forced on, if they describe playback. With
                    // playback in Video2, the left panel is closed.
                    if (!CPC.Engines.Main.IsAnyPlayback())
                    {
                        CPC.Engines.SetChannelParams sp = CPC.Engines.Main.GetLastNotStopedPlaybackParams();
                        if (sp != null && sp.IsPlayback)
                        {
                            IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.None, CPC.UI.EVideoPanelMode.NoneExt, new CPC.UI.MenuPanelInitParams());
                            sp.bForceShowChannelInfo = true;
                            CPC.Engines.Main.SetCurrentChannel(sp);
                        }
                    }
                    else
                    {
                        if (MainUIManager.VideoPanelManager.VideoPanelMode == CPC.UI.EVideoPanelMode.Video2)
                        {
                            IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.None, CPC.UI.EVideoPanelMode.NoChange, new CPC.UI.MenuPanelInitParams());
                        }
                    }
                }
            }
        }
        public void IUIMainApi_UpdateMenuPanelView()
        {

            MainUIManager.LeftMenuPanelManager.UpdateMenuPanelView();
        }


        /// <summary>
        /// The caption follows the channel list's EPG mode: the customized guide caption in EPG
        /// mode, and the localized channel list caption otherwise.
        /// </summary>
        public string IUIMainApi_GetDefaultVideoPanelCaption()
        {
            return CPC.UI.UIChList.State.bEpgMode ? CPC.Customization.Manager.Current.GetGuideMenuCaption() : CPC.Loc.GetString("Channel list");
        }

        public CPC.UI.EVideoPanelMode IUIMainApi_VideoPanel_GetMode()
        {
            return MainUIManager.VideoPanelManager.VideoPanelMode;
        }

        public void IUIMainApi_AnyEventForNotSleep()
        {
            // Only keeps the auto-hide panel awake; nothing else is done.
            if (AutoHideMenuPanel != null) AutoHideMenuPanel.OnKeyEvent();
        }

        #endregion

        #region IMenuCaptionPanelOwner

        /// <summary>
        /// Caption panel requests reuse the same search methods as the UI API.
        /// </summary>
        public bool IMenuCaptionPanelOwner_IsSearchMode()
        {
            return this.IUIMainApi_IsSearchMode();
        }

        public void IMenuCaptionPanelOwner_DoSearchMode()
        {
            this.IUIMainApi_DoSearch();
        }

        public bool IMenuCaptionPanelOwner_IsMainMenuNow()
        {
            return LeftMenuPanelManager.IsMainMenuNow();
        }

        public bool IMenuCaptionPanelOwner_IsMainActivity()
        {
            // Always false for this owner.
            return false;
        }

        #endregion

        /// <summary>
        /// Responds to a playback mode change. It picks the left panel to keep, starts or stops the
        /// playback panel, and unless notChangeUI is set, switches the video panel to NoneExt,
        /// RadioOnTop2 or Video2. The playback panel is started or stopped even when notChangeUI
        /// suppresses the switch.
        /// </summary>
        public void Main_OnVideoVideoRequest(CPC.Engines.EPlaybackMode mode, bool notChangeUI)
        {
            {
                MainUIManager a = MainUIManager._m;
                CPC.UI.ELeftPanelMode lpm = a.IUIMainApi_GetMenuMode();
                CPC.UI.MenuPanelInitParams p = LeftMenuPanelManager.CurrentMenuPanelParam;
                // Example: with no left panel open, lpm becomes ChannelList_TvRadio, so the
                // TV/radio list is shown with the new video mode. Scheduler and ChannelsRelations
                // override this to None.
                if (lpm == CPC.UI.ELeftPanelMode.None || CPC.UI.LeftPanelMode.IsNone(lpm)) lpm = CPC.UI.ELeftPanelMode.ChannelList_TvRadio;
                if (a.IUIMainApi_VideoPanel_GetMode() == CPC.UI.EVideoPanelMode.Scheduler || a.IUIMainApi_VideoPanel_GetMode() == CPC.UI.EVideoPanelMode.ChannelsRelations)
                {
                    lpm = CPC.UI.ELeftPanelMode.None;
                }
                switch (mode)
                {
                    case CPC.Engines.EPlaybackMode.None:
                        {
                            CPC.UI.EVideoPanelMode curm = a.IUIMainApi_VideoPanel_GetMode();
                            // Stopping acts only when the video panel is not already NoneExt or
                            // NoneNone.
                            if (curm != CPC.UI.EVideoPanelMode.NoneExt && curm != CPC.UI.EVideoPanelMode.NoneNone)
                            {
                                if (!notChangeUI) a.IUIMainApi_SwitchMode(lpm, CPC.UI.EVideoPanelMode.NoneExt, p);
                                PlaybackPanelManager._m.Stop();
                            }
                        }
                        break;
                    case CPC.Engines.EPlaybackMode.RadioChannel:
                    case CPC.Engines.EPlaybackMode.RadioFile:
                        {
                            {
                                // The playback panel starts before the switch. SwitchMode turns
                                // RadioOnTop2 into RadioOnRight when the display is not in
                                // portrait.
                                PlaybackPanelManager._m.Start(true, CPC.UI.EVideoPanelMode.RadioOnTop2);
                                if (!notChangeUI) a.IUIMainApi_SwitchMode(lpm, CPC.UI.EVideoPanelMode.RadioOnTop2, p);
                            }
                        }
                        break;
                    case CPC.Engines.EPlaybackMode.TVChannel:
                    case CPC.Engines.EPlaybackMode.TvFile:
                        {
                            // When video is inside the app, the TvRadio and History lists are
                            // closed, and bChListOnAllScreen closes any left panel. Once no panel
                            // remains, the params are replaced by NoAnimation ones. Example: lpm
                            // is History and IsVideoInApp is true, so the call is SwitchMode(None,
                            // Video2) without animation.
                            if (CPC.Engines.Main.IsVideoInApp)
                                lpm = (lpm == CPC.UI.ELeftPanelMode.ChannelList_TvRadio || lpm == CPC.UI.ELeftPanelMode.ChannelList_History) ? CPC.UI.ELeftPanelMode.None : lpm;
                            if (CPC.UIOptions.bChListOnAllScreen) lpm = CPC.UI.ELeftPanelMode.None;
                            if (lpm == CPC.UI.ELeftPanelMode.None)
                            {
                                p = new CPC.UI.MenuPanelInitParams(CPC.UI.AnimationManager.EEffect.NoAnimation);
                            }
                            {
                                PlaybackPanelManager._m.Start(false, CPC.UI.EVideoPanelMode.Video2);
                                if (!notChangeUI)
                                {
                                    a.IUIMainApi_SwitchMode(lpm, CPC.UI.EVideoPanelMode.Video2, p);
                                }
                            }
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Full-screen video for key handling: Video2 with no left panel, and the OSD has not
        /// already processed the key.
        /// </summary>
        private bool IsFullScreenVideo(bool osdProcessByGui)
        {
            return !osdProcessByGui && CPC.UI.LeftPanelMode.IsNone(LeftMenuPanelManager.LeftPanelMode) && VideoPanelManager.VideoPanelMode == CPC.UI.EVideoPanelMode.Video2;
        }

        /// <summary>
        /// UTC time of the last short Back press. Any other key resets it to MinValue, so only
        /// consecutive Back presses within two seconds count.
        /// </summary>
        private DateTime _LastBackButtonTime;

        /// <summary>
        /// Returns true when the key is consumed. routeToOS becomes true only for volume keys while
        /// global volume is off. The handler order is: global hook, text focus, long press, volume,
        /// focus recovery, OSD, resize mode, the action table, digit/letter search, then built-in
        /// keys.
        /// </summary>
        public bool DispatchKeyEvent(CPC.Actions.MyKeycode key, bool isDown, bool longPress, int repeatCount, object ev, out bool routeToOS)
        {
            routeToOS = false;
            // Until ChannelSearchManager is assigned, every key is reported as unhandled.
            if (ChannelSearchManager == null) return false;
            if (MainLifeCycle._m.bForceTotalExit)
            {
                if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("keys: res=bForceTotalExit");
                return true; //Завершение, инициированное где то в отдельном потоке
            }

            AutoHideMenuPanel.OnKeyEvent();

            // Only key-down events notify the search manager.
            if (isDown) ChannelSearchManager.OnAnyKey();


            // Some checks use the raw key (global hook, text focus, volume, OSD, the digit/letter
            // ranges, DoFirstLeftRight) and others use unikey (long press, resize, the action
            // table, the final switch).
            CPC.Actions.MyKeycode unikey = CPC.Actions.MyKeycodes.Update(key); //унифицируем кнопки

            CPC.UI.InputTypeManager.OnAnyTouchEvent2(unikey);

            if (unikey != CPC.Actions.MyKeycode.Back) _LastBackButtonTime = DateTime.MinValue;


            if (CPC.Actions.ActionsManager.DoGlobalKeyHookEvent(key, isDown))
            {
                if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("key: res=global hook");
                return true;
            }

            // With text focused, only back keys go on; every other key is left unhandled.
            if (this._DispatchKeyEventBack.DispatchKeyEvent_IsTextInFocus())
            {
                if (!CPC.Actions.MyKeycodes.IsBackKey(key))
                {
                    if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("keys: res=IsTextInFocus=false");
                    return false;
                }
            }


            if (CPC.UI.LongPressManager.OnAnykey(unikey, isDown, longPress))
            {
                if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("keys: res=LongPress");
                return true;
            }

            // With global volume off, volume keys are handed back to the OS unhandled.
            if (!CPC.UIOptions.bUseGlobalVolume)
            {
                if (key == CPC.Actions.MyKeycode.VolumeDown || key == CPC.Actions.MyKeycode.VolumeUp || key == CPC.Actions.MyKeycode.VolumeMute)
                {
                    routeToOS = true;
                    return false;
                }
            }

            // Focus recovery does not consume the key; it continues down the chain.
            if (this._DispatchKeyEventBack.DispatchKeyEvent_NotFocused())
            {
                if (CPC.Actions.MyKeycodes.IsArrowKeyAndPage(key))
                {
                    if (!MainUIManager.LeftMenuPanelCaptionModel.FocusToBackButton())
                    {
                        MainUIManager.LeftMenuPanelManager.SendMenuPanelCommand(CPC.UI.EMenuPanelCommands.FocusToFirstItem);
                    }
                }
            }


            // A visible search disables OSD handling, the action table and starting a new
            // digit/letter search.
            bool isSearchMode = ChannelSearchManager.IsSeachModeVisible();

            // OsdOnKeypress can set this through ref even when it returns false; the Enter and
            // arrow cases read it.
            bool procceddByGui = false;
            if (MainUIManager.VideoPanelManager.VideoPanelMode == CPC.UI.EVideoPanelMode.Video2)
            {
                if (!isSearchMode)
                {
                    if (CPC.OSD.BaseOSDManager._mBase.OsdOnKeypress(key, isDown, ref procceddByGui))
                    {
                        if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("keys: res=OSD");
                        return true;
                    }
                }
            }
            // In resize mode every key, down or up, goes to the layout and is consumed.
            if (PanelsLayout.bIsReasizeMode)
            {
                PanelsLayout.DispatchKeyInResizeMode(unikey, isDown);
                if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("keys: res=Resize");
                return true;
            }


            bool isplayback = PlaybackPanelManager._m.IsPlayback;
            // Keys that the left panel reserves bypass the action table.
            if (!isSearchMode && !MainUIManager.LeftMenuPanelManager.IsReservThisKey(unikey) && CPC.Actions.ActionsManager._m.TryExecuteByKeycode(unikey, isDown, isplayback))
            {
                if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("keys: res=Action");
                return true;
            }

            // The digit and letter checks compare integer enum values, so they rely on Num0..Num9
            // and A..Z being consecutive in MyKeycode.
            bool isDigitKey = (int)key >= (int)CPC.Actions.MyKeycode.Num0 && (int)key <= (int)CPC.Actions.MyKeycode.Num9;
            // When this branch matches, the final switch is skipped. Key-up events, and keys
            // pressed outside the listed panels, fall through to return false.
            if ((isDigitKey ||
                ((int)key >= (int)CPC.Actions.MyKeycode.A && (int)key <= (int)CPC.Actions.MyKeycode.Z) || key == CPC.Actions.MyKeycode.Search) && !isSearchMode)
            {
                if (isDown)
                {
                    CPC.UI.EVideoPanelMode curm = MainUIManager.VideoPanelManager.VideoPanelMode;

                    if (MainUIManager.LeftMenuPanelManager.LeftPanelMode == CPC.UI.ELeftPanelMode.ChannelList_EPG || MainUIManager.LeftMenuPanelManager.LeftPanelMode == CPC.UI.ELeftPanelMode.ChannelList_TvRadio || CPC.UI.VideoPanelMode.IsEpgPanel(curm) ||
                        curm == CPC.UI.EVideoPanelMode.RadioOnRight || curm == CPC.UI.EVideoPanelMode.RadioOnTop2 || curm == CPC.UI.EVideoPanelMode.Video2)
                    {
                        // Digit keys also raise the AskNumberUsing tooltip. Its callback switches
                        // channel numbering to user numbers and limits the remote keyboard to
                        // numbers.
                        if (isDigitKey)
                        {
                            CPC.UI.TooltipsManager._m.OnEvent(CPC.UI.TooltipsManager.EID.AskNumberUsing, () =>
                            {
                                ChList.ChListOptions._m.SetChNumberStrategyAndUpdateLists(ChList.ChListOptions.EChNumberStrategy.UserNumbers);
                                CPC.UI.InputTypeManager.RcKeyboardMode = CPC.UI.InputTypeManager.ETextInputType.OnlyNumbers;
                            });
                        }
                        CommonDoSearch(key, ev);
                    }
                }
            }
            else
            {
                switch (unikey)
                {
                    // Reached only while search is visible, or when unification maps another key
                    // to Search; both down and up are consumed.
                    case CPC.Actions.MyKeycode.Search:
                        {
                            if (isDown)
                            {
                                IUIMainApi_DoSearch();
                            }
                            if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("keys: res=Search");
                            return true;
                        }

                    case CPC.Actions.MyKeycode.Home:
                        {
                            if (isDown)
                            {
                                IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.Menu, CPC.UI.EVideoPanelMode.NoneExt, new CPC.UI.MenuPanelInitParams(CPC.UI.EMenuMode.MainMenu));
                            }
                            if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("keys: res=Home");
                            return true;

                        }

                    case CPC.Actions.MyKeycode.Back:
                        {
                            if (isDown)
                            {
                                UicApi.Owner.GetUiSoundApi().PlayClick();
                                // A long press or a repeat count above 1 asks to close the app
                                // instead of going back. Otherwise, a second short press within
                                // two seconds also shows the LongBackForExit tooltip. Repeat 0
                                // gives a Normal back and repeat 1 gives UpToNextMenuLevel.
                                // Example: presses at 0 s and 1.5 s show the tooltip on the second
                                // one.
                                if (longPress || repeatCount > 1)
                                {
                                    UIC.PopupDialogs.MessageBox.CloseApplicationDialog();
                                }
                                else
                                {
                                    DateTime n = DateTime.UtcNow;
                                    if (n - _LastBackButtonTime < TimeSpan.FromSeconds(2))
                                    {
                                        CPC.UI.TooltipsManager._m.OnEvent(CPC.UI.TooltipsManager.EID.LongBackForExit, null);
                                    }
                                    _LastBackButtonTime = n;

                                    IUIMainApi_Back(repeatCount == 0 ? CPC.UI.EBackType.Normal : CPC.UI.EBackType.UpToNextMenuLevel, CPC.UI.EMenuPanelDialogButton.Unknow, true);
                                }
                            }
                            if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("keys: res=UIC back");
                            return true;

                        }

                    case CPC.Actions.MyKeycode.Enter:
                        {
                            // In full-screen video, Enter advances the tap mode and arms the
                            // long-press action, unless the OSD processed it; a long press
                            // overrides the OSD check. In any other case it breaks out and returns
                            // false.
                            if (MainUIManager.VideoPanelManager.VideoPanelMode == CPC.UI.EVideoPanelMode.Video2 && CPC.UI.LeftPanelMode.IsNone(MainUIManager.LeftMenuPanelManager.LeftPanelMode))
                            {
                                if (!procceddByGui || longPress)
                                {
                                    if (isDown)
                                    {
                                        CPC.UI.VideoTapMode.DoNextMode();

                                        CPC.UI.LongPressManager.PossibleWaitLongPress(() =>
                                        {
                                            CPC.UI.VideoTapMode.DoLongPressAction();
                                        });
                                    }
                                    if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("keys: res=Enter");
                                    return true;
                                }
                            }
                        }
                        break;

                    case CPC.Actions.MyKeycode.DpadDown:
                    case CPC.Actions.MyKeycode.PageDown:
                        {
                            // In full-screen video, Down gives ChannelPlus, or ChannelMinus when
                            // bNextChannelByUpKey is set; Up below is the mirror image.
                            if (IsFullScreenVideo(procceddByGui))
                            {
                                if (isDown)
                                {
                                    UicApi.Owner.GetUiSoundApi().PlayDown();
                                    
                                    CPC.Actions.ActionsManager._m.Execute(CPC.UIOptions.bNextChannelByUpKey ? CPC.Actions.EAction.ChannelMinus : CPC.Actions.EAction.ChannelPlus);
                                }
                                if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("keys: res=Down");
                                return true;
                            }

                        }
                        break;

                    case CPC.Actions.MyKeycode.DpadUp:
                    case CPC.Actions.MyKeycode.PageUp:
                        {
                            if (IsFullScreenVideo(procceddByGui))
                            {
                                if (isDown)
                                {
                                    UicApi.Owner.GetUiSoundApi().PlayUp();
                                    CPC.Actions.ActionsManager._m.Execute(CPC.UIOptions.bNextChannelByUpKey ? CPC.Actions.EAction.ChannelPlus : CPC.Actions.EAction.ChannelMinus);
                                }
                                if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("keys: res=Up");

                                return true;
                            }

                        }
                        break;

                    case CPC.Actions.MyKeycode.DpadLeft:
                    case CPC.Actions.MyKeycode.DpadRight:
                        {
                            if (IsFullScreenVideo(procceddByGui))
                            {
                                if (isDown)
                                {
                                    if (unikey == CPC.Actions.MyKeycode.DpadLeft) UicApi.Owner.GetUiSoundApi().PlayLeft(); else UicApi.Owner.GetUiSoundApi().PlayRight();
                                    // Receives the raw key, not unikey.
                                    CPC.Actions.ActionsManager._m.DoFirstLeftRight(key);
                                }
                                if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("keys: res=Left/Right");
                                return true;
                            }

                        }
                        break;

                    // Unknown keys are always swallowed.
                    case CPC.Actions.MyKeycode.Unknown:
                        {
                            if (CPC.UIOptions.LogEnabled == CPC.UIOptions.ELog.Verbose) UILog.Log("keys: res=Unknow");
                            return true;
                        }
                }
            }
            // Keys that no handler claimed return false with routeToOS left false.
            return false;
        }
    }
}
