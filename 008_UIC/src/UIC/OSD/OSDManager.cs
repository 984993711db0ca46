/*
 * Runs the on-screen display state machine over the video area. It holds one bottom-area mode
 * (EMode) and one top-strip mode (ETopPanelMode), and changes them in response to channel changes,
 * playback status, recording updates, volume, zoom, timeshift, key and back presses. Bottom-mode
 * changes go through SetMode, which calls the virtual CreateAndSetPanels. Top-mode changes go
 * through SetTopPanelMode, which calls HideTopPanel and CreateAndSetTopPanel. OnInitParentPanel
 * starts a 500 ms timer and subscribes the handlers, and OnDoneParentPanel undoes both. The timer
 * hides the display once the time since AutoHideMenuPanel.LastEventTime passes a per-mode delay,
 * and OnPause/OnResume gate the callbacks posted through Threads_UIRun.
 */
using System;
using ProgDvbCommon;
using UIC.UIManager;
using UIC.OSD;
using ProvidersEngine.Scheduler;
using CPC.Engines;
using CPC.OSD;
using CPC.Actions;
using CPC.UI;
using BaseTypes;
using BaseEngine;
using static CPC.UI.VideoTapMode;
using UIC.Engines.ProgEngine;
using ERecordUpdateType = BaseEngineCP.ERecordUpdateType;
using ECommand = BaseEngineCP.ESchedulerCommand;
using GraphStatus = BaseEngineCP.GraphStatus;
using UIOptions = CPC.UIOptions;


namespace UIC.OSD
{
    public partial class OSDManager : BaseOSDManager, IOSDPanelOwner
    {
        /// <summary>
        /// Signature of LeftMenuVisibleChanged, which OnLeftMenuVisibleChanged raises with the new
        /// visibility after storing it in LeftMenuVisible_LastValue.
        /// </summary>
        public delegate void LeftMenuVisibleChangedHandler(bool visible);
        public delegate void OptionsButtonVisibleChangedChangedHandler(bool visible);

        /// <summary>
        /// Backing field for the _TopPanel property. Like _BottomPanel it stays null until a panel
        /// is created, so every use in this class checks for null first.
        /// </summary>
        protected BaseTopPanel __TopPanel = null;
        protected BaseBottomPanel _BottomPanel = null;
        /// <summary>
        /// Also serves as the initialised flag: IsInited is true only while the timer exists, that
        /// is between OnInitParentPanel and OnDoneParentPanel. SetMode and most public entry points
        /// do nothing outside that window.
        /// </summary>
        private System.Timers.Timer _Timer = null;
		
        /// <summary>
        /// The constructor overwrites this, so with several instances only the most recently
        /// constructed one is reachable here.
        /// </summary>
        public static OSDManager _m = null;
		
        /// <summary>
        /// Static copy of the last text given to ShowMsgInfoTextIfPossible or
        /// ShowNetInfoTextIfPossible. It is stored before SetMode switches to an info-text mode, so
        /// the value is already in place when the panels are built.
        /// </summary>
        public static string g_LastTextInfoLine = null;

        /// <summary>
        /// OnPause clears this and OnResume sets it. Status handling and every action posted
        /// through Threads_UIRun check it, so work queued before a pause cannot reopen panels after
        /// it.
        /// </summary>
        private bool _bApplicationNotStoped = true;
        /// <summary>
        /// Bottom-area mode. NoneButHideAnimation counts as idle in IsNoneOrSubtitles, the same as
        /// None. Ads is matched by the timer but never auto-hidden.
        /// </summary>
        protected enum EMode : int
        {
            None = 0,
            NoneButHideAnimation,
            TvChannelInfo_Only,
            TvChannelInfo_WithToolbar,
            RadioChannelInfo2,
            RadioChannelInfoOnlyToolBar,
            Buffering,
            InfoTextNetStatus,
            InfoTextMsg,
            Zoom_auto,
            Zoom_Manual,
            Timeshift_Auto,
            Timeshift_Manual,
            Volume,
            Equalizer,
            Ads
        }
        /// <summary>
        /// Top-strip mode. ToolBar is the only value for which IsToolBarPresent and
        /// IsOptionsVisible are true.
        /// </summary>
        protected enum ETopPanelMode : int
        {
            None = 0,
            Record,
            ToolBar,
            Clock
        }

        protected EMode _Mode = EMode.None;
        protected ETopPanelMode _TopPanelMode = ETopPanelMode.None;

        private Channel _LastChannel = null;

        /// <summary>
        /// Last playback status seen while not paused. Starting from Done lets the first negative
        /// (error) status open the info panel.
        /// </summary>
        private ENetworkConnectionStatus _lastError = ENetworkConnectionStatus.Done;

        /// <summary>
        /// The timer sets this when it posts a hide and the posted action clears it. While it is
        /// set, ticks skip the mode check, so at most one hide is pending at a time.
        /// </summary>
        private bool _bWaitingSetMode = false;
        /// <summary>
        /// Records whether the previous tick saw playback or buffering. On the first such tick the
        /// timer only reports activity instead of hiding, which restarts the countdown when
        /// playback begins.
        /// </summary>
        private bool _PlayInLastTime = false;

        /// <summary>
        /// Registers the instance as both the class-specific and the base static singleton.
        /// </summary>
        public OSDManager()
        {
            _m = this;
            _mBase = this;
        }
        
        /// <summary>
        /// These modes hide through DoHideWithAnimation. Every other mode is dropped straight to
        /// None by SetMode. Both HideOrAnimation and the timer use this split.
        /// </summary>
        private bool IsGoodModeForAnimation(EMode m)
        {
            switch (m)
            {
                case EMode.TvChannelInfo_Only:  
                case EMode.Equalizer:
                case EMode.InfoTextMsg:
                case EMode.TvChannelInfo_WithToolbar:
                case EMode.Timeshift_Auto:
                case EMode.Timeshift_Manual:
                    return true;
            }
            return false;
        }
        public bool IsNoneOrSubtitles
        {
            get
            {
                return _Mode == EMode.NoneButHideAnimation || _Mode == EMode.None;
            }
        }
        
        /// <summary>
        /// A null current state counts as no error.
        /// </summary>
        public bool IsErrorMode
        {
            get
            {
                var s = Main.GetCurrentState();
                return s != null && s.IsError;
            }
        }

        internal bool IsToolBarPresent
        {
            get
            {
                return _TopPanelMode == ETopPanelMode.ToolBar;
            }
        }

        /// <summary>
        /// Uses the same test as IsToolBarPresent. SetTopPanelMode samples it before and after a
        /// switch to decide whether to raise the options-button change.
        /// </summary>
        internal bool IsOptionsVisible
        {
            get
            {
                return _TopPanelMode == ETopPanelMode.ToolBar;
            }
        }

        /// <summary>
        /// Picks the top mode to fall back to when the toolbar goes away. It is Record when the
        /// current graph reports a recording (a non-null result), otherwise Clock if
        /// bAlwaysToShowTime is set, otherwise None.
        /// </summary>
        protected ETopPanelMode GetTopModeInPlaceOfNode()
        {
            var g = Main.GetCurrentGraph();
            if (g != null && g.IsAnyRecordingInGraph() != null) return ETopPanelMode.Record;
            return UIOptions.bAlwaysToShowTime ? ETopPanelMode.Clock : ETopPanelMode.None;
        }

        protected BaseTopPanel _TopPanel
        {
            get
            {
                return __TopPanel;
            }
            set
            {
                __TopPanel = value;
            }
        }

        /// <summary>
        /// Only tells whether a bottom panel object exists, not whether it is on screen.
        /// </summary>
        public bool IsPanelVisible => _BottomPanel != null;
        public bool IsInited => _Timer != null;
        public bool IsOSDRequstFocus => false;

        public override bool IsZoom()
        {
            return _Mode == EMode.Zoom_auto || _Mode == EMode.Zoom_Manual;
        }

        /// <summary>
        /// Only the four modes listed count as OSD. An error state turns them into OsdError: for
        /// example, Equalizer during an error gives OsdError, while Volume always gives None.
        /// </summary>
        public override EVideoTapModeOSD GetCurrentTapMode()
        {
            switch (_Mode)
            {
                case EMode.TvChannelInfo_WithToolbar:
                case EMode.RadioChannelInfo2:
                case EMode.RadioChannelInfoOnlyToolBar:
                case EMode.Equalizer:
                    return IsErrorMode ? EVideoTapModeOSD.OsdError : EVideoTapModeOSD.OSD;
                default:
                    return EVideoTapModeOSD.None;
            }
        }
        /// <summary>
        /// Hiding is refused while in error mode: it returns false, so the error display stays.
        /// Both OSD values open the channel info with toolbar. Any other value returns false.
        /// </summary>
        public override bool SwitchTapMode(EVideoTapModeOSD mode)
        {
            switch (mode)
            {
                case EVideoTapModeOSD.None:
                    if (IsErrorMode) return false;
                    HideOrAnimation(AnimationManager.EEffect.Normal);
                    return true;
                case EVideoTapModeOSD.OSD:
                case EVideoTapModeOSD.OsdError:
                    OnManualShowInfoPanel(EAction.None);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Entering picture-in-picture clears the display at once without animation. Leaving it
        /// changes nothing here, and the next event shows panels again.
        /// </summary>
        public virtual void OnPictureInPictureModeChanged(bool pipmode)
        {
            if (pipmode)
            {
                SetMode(EMode.None, EAction.None, "pip", CPC.UI.AnimationManager.EEffect.NoAnimation);
            }
        }
        /// <summary>
        /// If the toolbar info panel is already up, initParam is forwarded to the existing panel
        /// and it is not rebuilt. Both paths report activity to AutoHideMenuPanel. Returns false
        /// only before initialisation.
        /// </summary>
        public override bool OnManualShowInfoPanel(EAction initParam)
        {
            if (!IsInited) return false;
            if (_Mode == EMode.TvChannelInfo_WithToolbar)
            {
                if (_BottomPanel != null)
                {
                    _BottomPanel.OnInitParamEvent(initParam);
                    MainUIManager.AutoHideMenuPanel.OnKeyEvent();
                }
            }
            else
            {
                SetMode(EMode.TvChannelInfo_WithToolbar, initParam, "OnManualShowInfoPanel", CPC.UI.AnimationManager.EEffect.Normal);
                MainUIManager.AutoHideMenuPanel.OnKeyEvent();
            }
            return true;
        }
        /// <summary>
        /// Acts only when idle or already showing info text, so it never replaces channel info,
        /// zoom, volume or timeshift panels. Empty text while an info-text mode is up hides it
        /// without animation.
        /// </summary>
        public override void ShowMsgInfoTextIfPossible(string text)
        {
            if (IsNoneOrSubtitles || _Mode == EMode.InfoTextMsg || _Mode == EMode.InfoTextNetStatus)
            {
                if (string.IsNullOrEmpty(text) && (_Mode == EMode.InfoTextNetStatus || _Mode == EMode.InfoTextMsg))
                {
                    HideOrAnimation(AnimationManager.EEffect.NoAnimation);
                }
                else
                {
                    g_LastTextInfoLine = text;
                    MainUIManager.AutoHideMenuPanel.OnKeyEvent();
                    SetMode(EMode.InfoTextMsg, EAction.None, "ShowMsgInfoTextIfPossible", CPC.UI.AnimationManager.EEffect.Normal);
                }
            }
        }
        /// <summary>
        /// Unlike the message variant, nothing here limits it to idle modes, so a non-empty status
        /// text replaces whatever bottom mode is active. Empty text in an info-text mode fades it
        /// out.
        /// </summary>
        public override void ShowNetInfoTextIfPossible(string text)
        {
            if (string.IsNullOrEmpty(text) && (_Mode == EMode.InfoTextNetStatus || _Mode == EMode.InfoTextMsg))
            {
                HideOrAnimation(AnimationManager.EEffect.Fade);
            }
            else
            {
                g_LastTextInfoLine = text;
            
                MainUIManager.AutoHideMenuPanel.OnKeyEvent();
                SetMode(EMode.InfoTextNetStatus, EAction.None, "ShowNetInfoTextIfPossible", CPC.UI.AnimationManager.EEffect.Normal);
            }
        }
        /// <summary>
        /// After switching to zoom, the left panel is closed without animation and the video panel
        /// mode is left unchanged.
        /// </summary>
        public override void ShowZoomInfoPanel(bool manual)
        {
            if (!IsInited) return;
            SetMode(manual ? EMode.Zoom_Manual : EMode.Zoom_auto, EAction.None, "ShowZoomInfoPanel", CPC.UI.AnimationManager.EEffect.Normal);
            MainUIManager.AutoHideMenuPanel.OnKeyEvent();
            MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoChange, new MenuPanelInitParams(CPC.UI.AnimationManager.EEffect.NoAnimation));
        }
        public void ShowEqualizarPanel()
        {
            if (!IsInited) return;
            SetMode(EMode.Equalizer, EAction.None, "ShowEqualizarPanel", CPC.UI.AnimationManager.EEffect.Normal);
            MainUIManager.AutoHideMenuPanel.OnKeyEvent();
            MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoChange, null);
        }

        /// <summary>
        /// Back is consumed only when something is shown (a non-idle mode or the toolbar) and the
        /// state is playback/none or buffering. Short-lived modes fade out and the rest hide
        /// normally. With an external player it returns true without hiding. A false result leaves
        /// back handling to the caller.
        /// </summary>
        public override bool OnBackPressed()
        {
            if (!IsNoneOrSubtitles || IsToolBarPresent)
            {
                var s = Main.GetCurrentState();
                if (s != null && (s.IsPlaybackOrNone || s.IsBuffering))
                {
                    if (!Main.IsExternalPlayer)
                    {
                        var eff = CPC.UI.AnimationManager.EEffect.Normal;
                        switch (_Mode)
                        {
                            case EMode.Buffering:
                            case EMode.InfoTextNetStatus:
                            case EMode.InfoTextMsg:
                            case EMode.Zoom_auto:
                            case EMode.Zoom_Manual:
                            case EMode.Timeshift_Auto:
                            case EMode.Timeshift_Manual:
                                eff = CPC.UI.AnimationManager.EEffect.Fade;
                                break;
                        }
                        HideOrAnimation(eff);
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Keys go to the bottom panel first. Activity is reported only when the panel handled the
        /// key.
        /// </summary>
        public override bool OsdOnKeypress(MyKeycode key, bool isDown, ref bool ProcessByGui)
        {
            if (_BottomPanel != null)
            {
                var v = _BottomPanel.OsdOnKeypress(key, isDown, ref ProcessByGui);
                if (v) MainUIManager.AutoHideMenuPanel.OnKeyEvent();
                return v;
            }
            return false;
        }
        /// <summary>
        /// Shows TV info only when the video panel is in Video2 mode, and radio info otherwise. For
        /// example, if RadioChannelInfoOnlyToolBar is up and the panel is not Video2, that mode is
        /// kept, so SetMode only refreshes it.
        /// </summary>
        public override void OnFilePlayback()
        {
            if (!IsInited) return;
            var mode = MainUIManager._m.IUIMainApi_VideoPanel_GetMode() != EVideoPanelMode.Video2 ? EMode.RadioChannelInfo2 : EMode.TvChannelInfo_Only;
            if(mode == EMode.RadioChannelInfo2 && _Mode == EMode.RadioChannelInfoOnlyToolBar) mode = EMode.RadioChannelInfoOnlyToolBar;
            SetMode(mode, EAction.None, "OnFilePlayback", CPC.UI.AnimationManager.EEffect.Fade);
            MainUIManager.AutoHideMenuPanel.OnKeyEvent();
            if (_TopPanel != null) _TopPanel.AfterSetChannel();
        }
        /// <summary>
        /// A null channel clears the bottom mode and forgets the last channel.
        /// </summary>
        private void OnSetChannel(Channel ch, bool forceShowChannelInfor)
        {
            if (!IsInited) return;
            if (ch == null)
            {
                _LastChannel = null;
                SetMode(EMode.None, EAction.None, "OnSetChannel none", CPC.UI.AnimationManager.EEffect.Normal);
            }
            else
            {
                // During timeshift, setting the same channel ID again returns early, so the
                // timeshift bar is not replaced by channel info.
                if (_Mode == EMode.Timeshift_Auto || _Mode == EMode.Timeshift_Manual)
                {
                    if (_LastChannel != null && _LastChannel.m_ID.CompareIDes(ch.m_ID) == 0)
                    {
                        return;
                    }
                }
                _LastChannel = ch;

                // A non-Video2 panel always shows radio info. Otherwise info is shown only when
                // forced or when the option is set: TvChannelInfo_Only if Main.IsVideoInApp, else
                // the variant with toolbar.
                bool isGoodForZoom = MainUIManager._m.IUIMainApi_VideoPanel_GetMode() != EVideoPanelMode.Video2;
                if (isGoodForZoom || forceShowChannelInfor || UIOptions.bShowChannelInfoAfterSelectFromList)
                {
                    var mode = isGoodForZoom ? EMode.RadioChannelInfo2 : Main.IsVideoInApp ? EMode.TvChannelInfo_Only : EMode.TvChannelInfo_WithToolbar;
                    if (mode == EMode.RadioChannelInfo2 && _Mode == EMode.RadioChannelInfoOnlyToolBar) mode = EMode.RadioChannelInfoOnlyToolBar;
                    SetMode(mode, EAction.None, "OnSetChannel ch", CPC.UI.AnimationManager.EEffect.Fade);
                    MainUIManager.AutoHideMenuPanel.OnKeyEvent();
                    if (_TopPanel != null) _TopPanel.AfterSetChannel();
                }
                else
                {
                    if (_bApplicationNotStoped)
                    {
                        // When channel info is already up it is refreshed in place instead of
                        // being rebuilt.
                        switch (_Mode)
                        {
                            case EMode.TvChannelInfo_Only:
                            case EMode.TvChannelInfo_WithToolbar:
                                // The refresh is posted, so it checks the pause flag and the panel
                                // again when it runs, since either may have changed by then.
                                CPC.CpcApi.Owner.Threads_UIRun(new System.Action(() => {
                                    if (_bApplicationNotStoped && _BottomPanel != null) _BottomPanel.OnUpdate();
                                }));
                                break;
                            default:
                                if (UIOptions.bShowChannelInfoAfterSelectFromList)
                                {
                                    SetMode(EMode.TvChannelInfo_Only, EAction.None, "OnSetChannel ch2", CPC.UI.AnimationManager.EEffect.Fade);
                                }
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Each idle-only case tests IsNoneOrSubtitles before posting and again inside the posted
        /// action under the lock. A panel opened in between is therefore not replaced by Buffering
        /// or cleared. Done and UserCanceled return to None only from idle modes.
        /// </summary>
        private void OnPlaybackStatusChanged(ENetworkConnectionStatus status)
        {
            if (_bApplicationNotStoped)
            {
                switch (status)
                {
                    case ENetworkConnectionStatus.TokensRequestFinished:
                        // Buffering for this status is skipped when the buffering message is
                        // disabled by option.
                        if (IsNoneOrSubtitles && !UIOptions.bDisableOfBufferingOSDMessage)
                        {
                            CPC.CpcApi.Owner.Threads_UIRun(new System.Action(() =>
                            {
                                lock (this)
                                {
                                    if (_bApplicationNotStoped && IsNoneOrSubtitles) SetMode(EMode.Buffering, EAction.None, "OnPlaybackStatusB2", CPC.UI.AnimationManager.EEffect.Normal);
                                }
                            }));
                        }
                        break;
                    case ENetworkConnectionStatus.Buffering:
                    case ENetworkConnectionStatus.Registred:
                        if (IsNoneOrSubtitles)
                        {
                            CPC.CpcApi.Owner.Threads_UIRun(new System.Action(() =>
                            {
                                lock (this)
                                {
                                    if (_bApplicationNotStoped && IsNoneOrSubtitles) SetMode(EMode.Buffering, EAction.None, "OnPlaybackStatusW2", CPC.UI.AnimationManager.EEffect.Normal);
                                }
                            }));
                        }
                        break;
                    case ENetworkConnectionStatus.Done:
                    case ENetworkConnectionStatus.UserCanceled:
                        if (IsNoneOrSubtitles)
                        {
                            CPC.CpcApi.Owner.Threads_UIRun(new System.Action(() =>
                            {
                                lock (this)
                                {
                                    if (_bApplicationNotStoped && IsNoneOrSubtitles) SetMode(EMode.None, EAction.None, "OnPlaybackStatusPO2", CPC.UI.AnimationManager.EEffect.Normal);
                                }
                            }));
                        }
                        break;
                    case ENetworkConnectionStatus.Starting:
                        if (IsNoneOrSubtitles)
                        {
                            CPC.CpcApi.Owner.Threads_UIRun(new System.Action(() =>
                            {
                                lock (this)
                                {
                                    if (_bApplicationNotStoped && IsNoneOrSubtitles) SetMode(EMode.Buffering, EAction.None, "OnPlaybackStatusA2", CPC.UI.AnimationManager.EEffect.Normal);
                                }
                            }));
                        }
                        break;
                    default:
                        // Negative statuses open the info panel once per distinct value. For
                        // example, -3 then -3 shows it once, while -3, Done, -3 shows it twice,
                        // because _lastError is updated for every status.
                        if (status < 0 && _lastError != status)
                        {
                            CPC.CpcApi.Owner.Threads_UIRun(new System.Action(() => { if (_bApplicationNotStoped) OnManualShowInfoPanel(EAction.None); }));
                        }
                        break;
                }
                _lastError = status;
            }
        }
        protected virtual void HideInfoPanel()
        {
            
        }
        /// <summary>
        /// The timer is created only once. OnSetChannel is replayed for the current channel so the
        /// display matches it immediately; this works because the timer, and so IsInited, already
        /// exists at that point.
        /// </summary>
        public void OnInitParentPanel()
        {
            UILog.Log("OSD: Init");
            if (_Timer == null)
            {
                _Timer = new System.Timers.Timer();
                _Timer.Interval = 500;
                _Timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimer);
                _Timer.Start();
            }

            GraphStatus.OnPlaybackStatusChanged += OnPlaybackStatusChanged;
            Main.OnSetChannel += OnSetChannel;
            if (Main.GetCurrentChannel() != null)
            {
                OnSetChannel(Main.GetCurrentChannel(), false);
            }

            Audio._m.VolumeManualChanging += Audio_VolumeManualChanging;
            Audio._m.MuteManualChanging += Audio_VolumeManualChanging;
            StaticProgEngineEvents.UpdateRecordState_AddEvent(BackAPI_OnRecordUpdate);
        }

        /// <summary>
        /// Updates for other graphs are ignored. A recording counts as active on Started or Update.
        /// From None or Clock the top strip switches to Record, and from Record it goes to None
        /// when recording stops. The toolbar is left untouched.
        /// </summary>
        private void BackAPI_OnRecordUpdate(int graphID, ERecordUpdateType state, string fname, ECommand finishComand)
        {
            var g = Main.GetCurrentGraph();
            if (g == null || g.GetID() != graphID) return;
            bool en = state == ERecordUpdateType.Started || state == ERecordUpdateType.Update;
            switch (_TopPanelMode)
            {
                case ETopPanelMode.None:
                case ETopPanelMode.Clock:
                    if (en) CPC.CpcApi.Owner.Threads_UIRun(new System.Action(() => { SetTopPanelMode(ETopPanelMode.Record); }));
                    break;
                case ETopPanelMode.Record:
                    if (!en) CPC.CpcApi.Owner.Threads_UIRun(new System.Action(() => { SetTopPanelMode(ETopPanelMode.None); }));
                    break;
                case ETopPanelMode.ToolBar:
                    break;
            }

            // While recording, the file name is shown as message text, subject to
            // ShowMsgInfoTextIfPossible's own mode checks. Otherwise any info-text mode is cleared
            // by passing empty text.
            CPC.CpcApi.Owner.Threads_UIRun(new System.Action(() => 
            {
                if (_bApplicationNotStoped)
                {
                    if (en && !string.IsNullOrEmpty(fname))
                    {
                        ShowMsgInfoTextIfPossible(fname);
                    }
                    else
                    {
                        if (_Mode == EMode.InfoTextMsg || _Mode == EMode.InfoTextNetStatus)
                        {
                            ShowMsgInfoTextIfPossible("");//выключить бесконечное сообщение о записи при отключении на живую
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Volume and mute changes share this handler. The volume panel is not shown over the
        /// toolbar, but activity is reported in both cases so the toolbar does not auto-hide.
        /// </summary>
        protected void Audio_VolumeManualChanging()
        {
            if (!IsToolBarPresent)
            {
                SetMode(EMode.Volume, EAction.None, "VolumeManualChanging", CPC.UI.AnimationManager.EEffect.Normal);
            }
            MainUIManager.AutoHideMenuPanel.OnKeyEvent();
        }
        /// <summary>
        /// The display is cleared first, then the flag stops queued callbacks and status handling
        /// from reopening it.
        /// </summary>
        public override void OnPause()
        {
            SetMode(EMode.None, EAction.None, "OnPause", CPC.UI.AnimationManager.EEffect.Normal);
            _bApplicationNotStoped = false;
        }
        /// <summary>
        /// Channel info is forced back on resume. A null current channel instead leads to None.
        /// </summary>
        public override void OnResume()
        {
            _bApplicationNotStoped = true;
            OnSetChannel(Main.GetCurrentChannel(), true);
        }
        /// <summary>
        /// Runs under the same lock as OnTimer. A tick already waiting for the lock then finds both
        /// panels null and mode None, so it does nothing. Handlers are removed only if the timer
        /// existed, that is after an init. The mode fields are reset directly because SetMode would
        /// return early now that IsInited is false.
        /// </summary>
        public virtual void OnDoneParentPanel()
        {
            lock (this)
            {
                UILog.Log("OSD: Done");
                if (_Timer != null)
                {
                    _Timer.Stop();
                    _Timer.Dispose();
                    _Timer = null;


                    Audio._m.MuteManualChanging -= Audio_VolumeManualChanging;
                    Audio._m.VolumeManualChanging -= Audio_VolumeManualChanging;
                    GraphStatus.OnPlaybackStatusChanged -= OnPlaybackStatusChanged;
                    Main.OnSetChannel -= OnSetChannel;
                    StaticProgEngineEvents.UpdateRecordState_RemoveEvent(BackAPI_OnRecordUpdate);
                }
                DisposeAnimationPanels();
                if (_TopPanel != null)
                {
                    _TopPanel.OnDestroy();
                    _TopPanel = null;
                    OnOptionsButtonVisible(false);
                }
                if (_BottomPanel != null)
                {
                    _BottomPanel.OnDestroy();
                    _BottomPanel = null;
                }
                _TopPanelMode = ETopPanelMode.None;
                _Mode = EMode.None;
            }
        }
        protected virtual void DisposeAnimationPanels()
        {

        }
			
        /// <summary>
        /// Does not check IsInited itself; SetMode does.
        /// </summary>
        public override void OnZoomChanged()
        {
            SetMode(EMode.Zoom_auto, EAction.None, "OnZoomChanged", CPC.UI.AnimationManager.EEffect.Normal);
            MainUIManager.AutoHideMenuPanel.OnKeyEvent();
        }
        /// <summary>
        /// Activity is reported first. If the current panel already shows the timeshift bar, it is
        /// updated in place and any action is forwarded to it. Otherwise the mode switches to
        /// manual or automatic timeshift.
        /// </summary>
        public override void OnTimeshiftEvent(bool manual, EAction initAction)
        {
            MainUIManager.AutoHideMenuPanel.OnKeyEvent();
            lock (this)
            {
                if (_BottomPanel != null && _BottomPanel.IsTimeShiftVisible())
                {
                    _BottomPanel.OnUpdate();
                    if (initAction != EAction.None) _BottomPanel.OnInitParamEvent(initAction);
                    return;
                }
            }
            SetMode(manual ? EMode.Timeshift_Manual : EMode.Timeshift_Auto, initAction, "OnTimeshiftEvent", CPC.UI.AnimationManager.EEffect.Normal);
        }

        public void OnBannerLoaded()
        {
            MainUIManager.AutoHideMenuPanel.OnKeyEvent();
        }

        /// <summary>
        /// Starts from the channel-info auto-hide delay. Buffering during playback/none gets zero,
        /// so it hides on the next tick. Zoom_auto and Volume are capped at one second: a 5 s
        /// setting becomes 1 s, while 0.5 s stays 0.5 s.
        /// </summary>
        private TimeSpan GetShowTimeForOSD()
        {
            TimeSpan showTime = UIOptions.ChannelInfoAutoHideDelay;
            switch (_Mode)
            {
                case EMode.Buffering:
                    var s = Main.GetCurrentState();
                    if (s != null)
                    {
                        if (s.IsPlaybackOrNone) showTime = TimeSpan.Zero;
                    }
                    break;
                case EMode.Zoom_auto:
                case EMode.Volume:
                    if (showTime > TimeSpan.FromSeconds(1))
                        showTime = TimeSpan.FromSeconds(1);
                    break;
            }
            return showTime;
        }
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread unless a synchronizing object
        /// is set, so hides are posted through Threads_UIRun. Both panels get a tick each time.
        /// Modes not listed below (idle, radio, Equalizer, Timeshift_Manual, Ads) never auto-hide
        /// here.
        /// </summary>
        private void OnTimer(object source, EventArgs e)
        {
            lock (this)
            {
                if (_TopPanel != null)
                {
                    _TopPanel.OnTimer();
                }

                if (_BottomPanel != null)
                {
                    _BottomPanel.OnTimer();
                }
                if (_bWaitingSetMode) return;
                switch (_Mode)
                {
                    case EMode.TvChannelInfo_Only:
                    case EMode.TvChannelInfo_WithToolbar:
                    case EMode.Buffering:
                    case EMode.InfoTextNetStatus:
                    case EMode.InfoTextMsg:
                    case EMode.Zoom_auto:
                    case EMode.Zoom_Manual:
                    case EMode.Timeshift_Auto:
                    case EMode.Volume:
                        // The bottom panel can veto auto-hide. Activity is then reported on every
                        // tick, so the countdown keeps restarting.
                        if (_BottomPanel != null && !_BottomPanel.IsPossibleForAutoHide())
                        {
                            MainUIManager.AutoHideMenuPanel.OnKeyEvent();
                        }
                        else
                        {
                            var s = Main.GetCurrentState();
                            bool play = s != null && (s.IsPlaybackOrNone || s.IsBuffering);
                            if (play)
                            {
                                play = s.IsPlaybackOrNone;
                                if (!_PlayInLastTime)
                                {
                                    _PlayInLastTime = true;
                                    MainUIManager.AutoHideMenuPanel.OnKeyEvent();
                                }
                                else
                                {
                                    var ct = MainUIManager.AutoHideMenuPanel.LastEventTime;
                                    // A LastEventTime of DateTime.MinValue skips the check, and
                                    // hiding happens only when Main.IsVideoInApp. With a 1 s delay
                                    // and 500 ms ticks, the hide is posted between 1 and 1.5 s
                                    // after the last activity.
                                    if (ct != DateTime.MinValue)
                                    {
                                        if (Main.IsVideoInApp)
                                        {
                                            if (DateTime.UtcNow - ct >= GetShowTimeForOSD())
                                            {
                                                // The flag is set before posting so the following
                                                // ticks skip until the action runs. The action
                                                // clears it before anything else.
                                                _bWaitingSetMode = true;
                                                CPC.CpcApi.Owner.Threads_UIRun(new System.Action(()=> {
                                                    _bWaitingSetMode = false;
                                                    if (_bApplicationNotStoped)
                                                    {
                                                        if (IsGoodModeForAnimation(_Mode))
                                                        {
                                                            DoHideWithAnimation(AnimationManager.EEffect.Fade);
                                                        }
                                                        else
                                                        {
                                                            SetMode(EMode.None, EAction.None, "OnTimer", CPC.UI.AnimationManager.EEffect.Normal);
                                                        }
                                                    }
                                                }));
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // When not playing or buffering, the display stays up and the
                                // countdown keeps restarting. The first playing tick afterwards
                                // goes through the _PlayInLastTime branch.
                                _PlayInLastTime = false;
                                MainUIManager.AutoHideMenuPanel.OnKeyEvent();
                            }
                        }
                        break;
                    case EMode.Ads:
                        break;
                };
            }
        }
        /// <summary>
        /// Animated modes call DoHideWithAnimation and leave _Mode unchanged here. All other modes
        /// go straight to None.
        /// </summary>
        private void HideOrAnimation(CPC.UI.AnimationManager.EEffect effect)
        {
            if (IsGoodModeForAnimation(_Mode))
            {
                DoHideWithAnimation(effect);
            }
            else
            {
                SetMode(EMode.None, EAction.None, "HideOrAnimation", CPC.UI.AnimationManager.EEffect.Normal);
            }
        }
        protected virtual void DoHideWithAnimation(CPC.UI.AnimationManager.EEffect effect)
        {
        }

        /// <summary>
        /// Only the bottom mode changes; the top strip is left as it is.
        /// </summary>
        public void ToNoneOrRecordMode()
        {
            SetMode(EMode.None, EAction.None, "ToNoneOrRecordMode", CPC.UI.AnimationManager.EEffect.Normal);
        }
        /// <summary>
        /// After a panel is hidden, an archive-source channel that is in error gets its channel
        /// info back, so the error stays visible.
        /// </summary>
        private void CheckErrorAfterHideSomePanel()
        {
            if (IsNoneOrSubtitles && !IsToolBarPresent)
            {
                var ch = Main.GetCurrentChannel();
                if (ch != null && ch.GetChannelType() == EChannelType.ArchiveSource)
                {
                    if (IsErrorMode)
                    {
                        SetMode(EMode.TvChannelInfo_Only, EAction.None, "CheckErrorAfterHideSomePanel", CPC.UI.AnimationManager.EEffect.Normal);
                    }
                }
            }
        }

        /// <summary>
        /// The single path for bottom-mode changes. In the small pip-like window mode everything is
        /// forced to None. An unchanged mode only refreshes the panel and forwards initParam,
        /// without logging. If CreateAndSetPanels throws, the exception is logged and swallowed,
        /// and _Mode is still set to m.
        /// </summary>
        protected void SetMode(EMode m, EAction initParam, string debug, CPC.UI.AnimationManager.EEffect effect = CPC.UI.AnimationManager.EEffect.Normal)
        {
            if (!IsInited) return;

            if (UicApi.Owner.MultiWindow_GetFullscreenMode() == UicApi.EFullScreenMode.SmallWindowLikeAndroidPip)
            {
                m = EMode.None;
                initParam = EAction.None;
                effect = CPC.UI.AnimationManager.EEffect.Normal;
            }

            lock (this)
            {
                if (_Mode == m)
                {
                    if (_BottomPanel != null)
                    {
                        _BottomPanel.OnUpdate();
                        _BottomPanel.OnInitParamEvent(initParam);
                    }
                    return;
                }

                if (UILog.IsLogEnabled)
                {
                    UILog.Log("OSD:" + m.ToString() + " " + debug);
                }
                try
                {
                    CreateAndSetPanels(m, initParam, effect);
                }
                catch (Exception ex)
                {
                    if (UILog.IsLogEnabled)
                    {
                        UILog.Log("OSD: CreateAndSetPanels crash" + ex.ToString());
                    }
                }
                _Mode = m;
            }
        }

        protected virtual void CreateAndSetPanels(EMode m, EAction initParam, CPC.UI.AnimationManager.EEffect effect)
        {

        }
        protected virtual void CreateAndSetTopPanel(ETopPanelMode mode)
        {
        }

        /// <summary>
        /// Switching to the current mode does nothing. The old strip is hidden before the new one
        /// is created. Options visibility is compared before and after: Clock to ToolBar raises
        /// true, ToolBar to Record raises false, and Clock to Record raises nothing.
        /// </summary>
        private void SetTopPanelMode(ETopPanelMode mode)
        {

            if (mode == _TopPanelMode) return;
            bool oov = IsOptionsVisible;
            HideTopPanel();
            CreateAndSetTopPanel(mode);
            _TopPanelMode = mode;
            if (oov != IsOptionsVisible)
            {
                OnOptionsButtonVisible(IsOptionsVisible);
            }
        }
        protected virtual void HideTopPanel()
        {
        }
        /// <summary>
        /// The state and the event are static and shared by all instances. The event fires only
        /// when the value actually changes.
        /// </summary>
        public void OnOptionsButtonVisible(bool vis)
        {
            if(_bIsOptionsButtonVisible != vis)
            {
                _bIsOptionsButtonVisible = vis;
                if (OptionsButtonVisibleChangedChanged != null) OptionsButtonVisibleChangedChanged(vis);
            }
        }
        public static event OptionsButtonVisibleChangedChangedHandler OptionsButtonVisibleChangedChanged = null;
        private static bool _bIsOptionsButtonVisible;
        public static bool IsOptionsButtonVisible
        {
            get
            {
                return _bIsOptionsButtonVisible;
            }
        }

        protected virtual void SetToolBarTranserency(bool transp)
        {
        }
        protected virtual void SetInfoBarTranserency(bool transp)
        {
        }
                
        protected void ShowToolBar(bool onlyClock)
        {
            SetTopPanelMode(onlyClock ? ETopPanelMode.Clock : ETopPanelMode.ToolBar);
        }
        /// <summary>
        /// The mode is checked before calling, although SetTopPanelMode would also skip an
        /// unchanged mode.
        /// </summary>
        protected void HideToolBarToRecordingOrNode()
        {
            var n = GetTopModeInPlaceOfNode();
            if (_TopPanelMode != n) SetTopPanelMode(n);
        }

        #region IOSDPanelOwner
        /// <summary>
        /// In radio modes, close toggles between full radio info and the toolbar-only variant
        /// instead of closing. Otherwise _Mode is set to None directly, bypassing SetMode, and the
        /// top strip falls back. This comes before CheckErrorAfterHideSomePanel, which requires an
        /// idle mode and no toolbar.
        /// </summary>
        public void IOSDPanelOwner_Close()
        {
            switch (_Mode) 
            {
                case EMode.RadioChannelInfoOnlyToolBar:
                    SetMode(EMode.RadioChannelInfo2, EAction.None, "IOSDPanelOwner_Close1", CPC.UI.AnimationManager.EEffect.Normal);
                    break;
                case EMode.RadioChannelInfo2:
                    SetMode(EMode.RadioChannelInfoOnlyToolBar, EAction.None, "IOSDPanelOwner_Close2", CPC.UI.AnimationManager.EEffect.Normal);
                    break;
                default:
                    HideInfoPanel();
                    _Mode = EMode.None;
                    HideToolBarToRecordingOrNode();
                    CheckErrorAfterHideSomePanel();
                    break;
            }
        }
        #endregion

        public delegate void ClockViewSetCustomTimeHandler(DateTime utcTime);
        public event ClockViewSetCustomTimeHandler ClockViewSetCustomTime = null;
        public delegate void ClockViewSetPercentHandler(int v);
        public event ClockViewSetPercentHandler ClockViewSetPercent = null;
        public delegate void ClockViewSetTrafficValueHandler(long visible);
        public event ClockViewSetTrafficValueHandler ClockViewSetTrafficValue = null;

        /// <summary>
        /// A boxed int used only as a lock. Raising the three clock events and clearing them in
        /// ResetClockViewEvents cannot interleave.
        /// </summary>
        private object _ClockEventsLock = 1;
        /// <summary>
        /// Stored outside the lock and kept even with no subscriber, so the last custom time can be
        /// read later.
        /// </summary>
        public DateTime ClockView_LastCustomTime = DateTime.MinValue;
        public void DoClockViewSetCustomTime(DateTime utcTime)
        {
            ClockView_LastCustomTime = utcTime;
            lock (_ClockEventsLock)
            {
                if (ClockViewSetCustomTime != null) ClockViewSetCustomTime(utcTime);
            }
        }
        public void DoClockViewSetPercent(int v)
        {
            lock (_ClockEventsLock)
            {
                if (ClockViewSetPercent != null) ClockViewSetPercent(v);
            }
        }
        public void DoClockViewSetTrafficValue(long v)
        {
            lock (_ClockEventsLock)
            {
                if (ClockViewSetTrafficValue != null) ClockViewSetTrafficValue(v);
            }
        }
        public void ResetClockViewEvents()
        {
            lock (_ClockEventsLock)
            {
                ClockViewSetCustomTime = null;
                ClockViewSetPercent = null;
                ClockViewSetTrafficValue = null;
            }
        }

        public event LeftMenuVisibleChangedHandler LeftMenuVisibleChanged = null;
        /// <summary>
        /// Keeps the last value so code that subscribes later can read the current state.
        /// </summary>
        public bool LeftMenuVisible_LastValue = false;
        /// <summary>
        /// Ignored before initialisation, and in that case the value is not stored. When the menu
        /// opens over a Video2 panel, the short-lived modes listed below are dropped through
        /// HideInfoPanel with _Mode set directly to None. Channel info and info-text modes stay.
        /// </summary>
        public void OnLeftMenuVisibleChanged(bool leftMenuVisible)
        {
            if (!IsInited) return;
            LeftMenuVisible_LastValue = leftMenuVisible;
            if (LeftMenuVisibleChanged != null)
            {
                LeftMenuVisibleChanged(leftMenuVisible);
            }
            if (leftMenuVisible && MainUIManager._m.IUIMainApi_VideoPanel_GetMode() == EVideoPanelMode.Video2)
            {
                switch (_Mode)
                {
                    case EMode.Zoom_auto:
                    case EMode.Zoom_Manual:
                    case EMode.Volume:
                    case EMode.Equalizer:
                    case EMode.Timeshift_Auto:
                    case EMode.Timeshift_Manual:
                        HideInfoPanel();
                        _Mode = EMode.None;
                        break;
                }
            }
        }
    }
}
