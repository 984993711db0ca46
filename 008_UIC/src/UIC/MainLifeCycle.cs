using BaseTypes;
using ChList;
using CPC;
using CPC.Customization;
using CPC.Engines;
using CPC.Helpers;
using NoPCL;
using ProvidersEngine;
using Tools;
using UIC.Engines.ProgEngine;
using UIC.UIManager;

namespace UIC
{
    /// <summary>
    /// The program's life cycle: the platform host calls Start once with its data folder and its
    /// services, and DoCloseApplication ends the program.
    /// </summary>
    public class MainLifeCycle
    {
        public static MainLifeCycle _m = new MainLifeCycle();

        /// <summary>
        /// Set when the application is closing for good, so that nothing is kept in the background.
        /// </summary>
        public bool bForceTotalExit = false;

        /// <summary>
        /// What the platform host hands in at start: its folders, the package it runs as (the
        /// edition), its services and its views.
        /// </summary>
        public class StartParams
        {
            /// <summary>
            /// Options, channel lists, guides, key bindings and logs live here.
            /// </summary>
            public string DataPath;
            /// <summary>
            /// The folder of the application files (skins); null: the data folder.
            /// </summary>
            public string ApplicationPath = null;
            /// <summary>
            /// The package name, application name and long name choose the edition
            /// (Manager.InitCustomization).
            /// </summary>
            public string PackageName = "";
            public string AppName = "";
            public string AppLongName = "";
            public Manager.CreateCustomModePro CustomModeFactory = null;

            public CpcApi.ICpcOwnerApi CpcOwner;
            public UicApi.IUicOwnerApi UicOwner;
            public MainUIManager.IDispatchKeyEventBack Activity;
            /// <summary>
            /// The host's main window; null keeps the placeholder window (no window actions).
            /// </summary>
            public IAppMainWindow MainWindow = null;

            /// <summary>
            /// The host's managers of its panels (they create its views); null: the plain ones.
            /// </summary>
            public LeftMenuPanelManager LeftMenuPanelManager = null;
            public VideoPanelManager VideoPanelManager = null;
            public ChannelSearchManager ChannelSearchManager = null;
            public PanelsLayoutManager PanelsLayout = null;
            /// <summary>
            /// The host's OSD manager (its subclass draws the panels); null: the plain one.
            /// </summary>
            public UIC.OSD.OSDManager OSDManager = null;
            /// <summary>
            /// The host's caption of the menu panel; null: the plain one.
            /// </summary>
            public LeftMenuPanelCaptionModel LeftMenuPanelCaption = null;

            /// <summary>
            /// The platform's store (a CPC.UI.PurchasesManager); null: none.
            /// </summary>
            public CPC.UI.PurchasesManager Store = null;

            public StartParams(string dataPath)
            {
                DataPath = dataPath;
            }
        }

        int _Starts = 0;

        /// <summary>
        /// Starts over that data folder with the host services already set (CpcApi.Owner,
        /// UicApi.Owner).
        /// </summary>
        public void Start(string dataPath)
        {
            Start(new StartParams(dataPath));
        }

        /// <summary>
        /// Runs the whole start: host services, edition, options, channel and provider data with
        /// the task manager, the engines manager and actions, the UI managers, the playback engine,
        /// then the store and the first panel or the last channel.
        /// </summary>
        public void Start(StartParams p)
        {
            bForceTotalExit = false;

            // 1. Host services: folders first, then the owners every later step calls.
            PclFolder folder = API.Owner.Folder_FromPath(p.DataPath);
            MyFolders.Init(folder, string.IsNullOrEmpty(p.ApplicationPath) ? null : API.Owner.Folder_FromPath(p.ApplicationPath));
            StartupLog._mWR = new StartupLog(folder, "Startup.log", Tools.Log.bEnabledLogs);
            if (p.CpcOwner != null)
                CpcApi.Init(p.CpcOwner);
            if (p.UicOwner != null)
                UicApi.Init(p.UicOwner);
            StartupLog.stWriteLine("Start " + MyFunctions.GetFullVersionString());

            // 2. Edition: it gives the defaults of the options.
            Manager.InitCustomization(p.PackageName ?? "", p.AppName ?? "", p.AppLongName ?? "", p.CustomModeFactory);

            // 3. Options (read again from the new folder when the program starts again).
            if (_Starts > 0)
            {
                UIOptions.BeforeReload();
                UIOptions.LoadSettingsIfFirstTime(true);
            }
            else
                UIOptions.LoadSettingsIfFirstTime(false);
            _Starts++;
            Tools.Log.bEnabledLogs = UIOptions.bLogEnabled;
            CPC.Engines.Log.Init(MyFolders.GetLogsPath(), UIOptions.bLogEnabled);
            if (p.MainWindow != null)
                MainUIManager.AppMainWindow = p.MainWindow;

            // 4. Channel and provider data, then the task manager that updates them.
            InitParameters ip = new InitParameters();
            ip.LogsPath = MyFolders.GetLogsPath();
            ip.ApplicationDataPath = folder;
            ip.ApplicationRootPath = MyFolders.GetApplicationPath();
            if (!string.IsNullOrEmpty(Manager.OrigenalAppName))
                ip.ApplicationName = Manager.OrigenalAppName;
            ip.ApplicationVersion = ThisAssembly.Git.SemVer.Major + "." + ThisAssembly.Git.SemVer.Minor + "." + ThisAssembly.Git.SemVer.Patch;
            ip.bIsAndroid = GlobalUI.CpcPlatform == ECpcPlatform.Android;
            ip.bIsProVersion = UIOptions.IsProVersion();
            ip.LastVersionOnSiteCfgPrefix = GlobalUI.LastVersionOnSiteCfgPrefix;
            // the version history of the site that the version check reads: the options' address
            // ([Update] HistoryUrl), else the edition's
            ip.m_HistoryFileUri = UIOptions.Ini.ReadString("Update", "HistoryUrl", Manager.Current.GetDefault_Update_HistoryUrlOrNull() ?? "");
            ip.ChannelList = new CPC.UI.UIChList.UiChannelList(folder.OpenOrCreateFolder("Channels"));
            CPC.PEWrapper.AndroidBackApiImplementation backApi = new CPC.PEWrapper.AndroidBackApiImplementation();
            ip.BackApi = backApi;
            ip.SyncController = backApi;
            ip.DialogsApi = new CPC.PEWrapper.MyDialogsInterface();
            ip.DeviceFilter = Manager.Current;
            ProvidersEngineInterface.Init(ip, null);

            ExchangeHub.TaskManagerStartParams tp = new ExchangeHub.TaskManagerStartParams();
            tp.EnableVersionCheck = !Manager.Current.IsHide(BaseCustom.EHideFlags.NewVersionNotificator);
            ExchangeHub.TaskManager._m.Start(tp);

            // 5. The engines manager, and the actions on keys with the user's bindings.
            CPCOwnerManager.Init();
            CPC.Actions.ActionsManager._m.Init();

            // 6. The UI: the host's activity and panels, then the UI-dependent part of the data.
            MainUIManager._m.InitActivity(p.Activity);
            MainUIManager.LeftMenuPanelCaptionModel = p.LeftMenuPanelCaption ?? new LeftMenuPanelCaptionModel(MainUIManager._m);
            MainUIManager.PanelsLayout = p.PanelsLayout ?? new PanelsLayoutManager();
            MainUIManager.LeftMenuPanelManager = p.LeftMenuPanelManager ?? new LeftMenuPanelManager();
            MainUIManager.VideoPanelManager = p.VideoPanelManager ?? new VideoPanelManager();
            MainUIManager.ChannelSearchManager = p.ChannelSearchManager ?? new ChannelSearchManager();
            // the OSD over the video panel, and the panel of what plays chosen by the UI
            (p.OSDManager ?? new UIC.OSD.OSDManager()).OnInitParentPanel();
            Main.OnVideoVideoRequest -= MainUIManager._m.Main_OnVideoVideoRequest;
            Main.OnVideoVideoRequest += MainUIManager._m.Main_OnVideoVideoRequest;
            ProvidersEngineInterface.AfterInitOfUI();

            // 7. The playback engine the options choose; the last played channel is remembered
            // from now on.
            EnginePlatformApi.g_DefaultEnginePlatformApi = UicApi.Owner.GetAdcEngines().GetEnginePlatformApi();
            Main.CreatePlaybackWayEngineIfNeedHelper(StartEngineType());
            Manager.Current.OnAfterEngineInit();
            Main.OnSetChannel -= OnSetChannel;
            Main.OnSetChannel += OnSetChannel;

            // 8. Run: the scheduler, the host's engines and store, then the edition's first panel,
            // or the last channel, or the root panel.
            CPC.CPCScheduler._m.Start();
            // the menu's auto-hide and the sleep timer
            MainUIManager.AutoHideMenuPanel.Start();
            UicApi.Owner.GetAdcEngines().OnStart();
            if (p.Store != null)
                CPC.UI.PurchasesManager._m = p.Store;
            if (CPC.UI.PurchasesManager._m != null)
                CPC.UI.PurchasesManager._m.OnStart();
            // the installers an earlier run downloaded are removed
            UIC.PopupDialogs.PopupDownloadingInstaller.OnAppStart();
            if (!Manager.Current.IsCustomFirstPanelAfterStart())
            {
                TrySetLastChannel(ETrySetLastChannelMode.AfterStart);
                // nothing plays: the root of the menu history (the channel list or the main menu)
                if (!Main.IsAnyPlayback())
                {
                    CPC.UI.MenuHistory.Item root = CPC.UI.MenuHistory.Item.Root();
                    MainUIManager._m.IUIMainApi_SwitchMode(root.MenuPanelMode,
                        root.VideoPanelMode == CPC.UI.EVideoPanelMode.NoChange ? CPC.UI.EVideoPanelMode.NoneExt : root.VideoPanelMode, root.MenuPanelInitParams);
                }
            }
            StartupLog.stWriteLine("Started");
        }

        /// <summary>
        /// The kind of engine that the options' engine stands for.
        /// </summary>
        static EPlaybackEngineType StartEngineType()
        {
            switch (EnginesSettings.UsedEngine)
            {
                case EnginesSettings.EEngine.MediaPlayer:
                    return EPlaybackEngineType.MediaPlayer;
                case EnginesSettings.EEngine.ExoPlayer:
                    return EPlaybackEngineType.UiExoPlayer;
                case EnginesSettings.EEngine.ExternalPlayer:
                    return EnginesSettings.bUseEngineForExternalPlayer ? EPlaybackEngineType.ExternalPlayerPlus : EPlaybackEngineType.ExternalPlayer;
                default:
                    return EPlaybackEngineType.MeldaTraEngine;
            }
        }

        const string StateSection = "State";
        const string LastChannelKey = "LastChannel";

        /// <summary>
        /// Remembers the channel that plays now for the next start.
        /// </summary>
        void OnSetChannel(Channel ch, bool forceShowChannelInfo)
        {
            if (ch != null && !bForceTotalExit)
                UIOptions.Ini.WriteString(StateSection, LastChannelKey, ch.m_ID.GetAsString());
        }

        /// <summary>
        /// When TrySetLastChannel is asked to play the last channel.
        /// </summary>
        public enum ETrySetLastChannelMode
        {
            AfterStart,
            AfterOptionsChanges
        }

        /// <summary>
        /// Plays the channel that played last, or the first channel of the list, as the options say
        /// (UIOptions.SetLastChannelOnStartMode); after the start only while nothing plays. A last
        /// channel that is gone from the list shows the channel list.
        /// </summary>
        public void TrySetLastChannel(ETrySetLastChannelMode mode)
        {
            if (ChannelList._m == null)
                return;
            if (mode == ETrySetLastChannelMode.AfterStart && Main.IsAnyPlayback())
                return;

            Node node = null;
            switch (UIOptions.SetLastChannelOnStartMode)
            {
                case UIOptions.ESetLastChannelMode.SetLastChannel:
                    {
                        string s = UIOptions.Ini.ReadString(StateSection, LastChannelKey, "");
                        if (!ChannelID.IsChannelID(s))
                            return;
                        ChannelID id = new ChannelID();
                        id.PutFromString(s);
                        Channel ch = ChannelList._m.FindChannel(id);
                        node = ch == null ? null : ProgDvbCommon.Functions.FindChannelNodeByChannel(ch);
                        if (node == null)
                        {
                            CPC.UI.MenuPanels.MenuPanelFunctions.ShowTvChannelList();
                            return;
                        }
                    }
                    break;
                case UIOptions.ESetLastChannelMode.SetFirstChannelInList:
                    {
                        ChannelTree tree = ChannelList._m.GetCurrentTree();
                        if (tree == null || tree.GetCountOfChannels(out node) == 0 || node == null)
                            return;
                    }
                    break;
                default:
                    return;
            }

            CPC.UI.UIChList.State.Set(node, true);
            Main.SetCurrentChannel(new SetChannelParams(node, false));
        }

        /// <summary>
        /// Ends the program: the engine and the store stop, the providers engine saves and stops,
        /// and the host is asked to close.
        /// </summary>
        public void DoCloseApplication()
        {
            bForceTotalExit = true;
            Main.OnSetChannel -= OnSetChannel;
            CPC.CPCScheduler._m.Stop();
            MainUIManager.AutoHideMenuPanel.Stop();
            if (UicApi.Owner != null)
                UicApi.Owner.GetAdcEngines().OnStop();
            if (CPC.UI.PurchasesManager._m != null)
                CPC.UI.PurchasesManager._m.OnStop();
            Main.CreatePlaybackWayEngineIfNeedHelper(EPlaybackEngineType.None);
            if (UIC.OSD.OSDManager._m != null)
                UIC.OSD.OSDManager._m.OnDoneParentPanel();
            Main.OnVideoVideoRequest -= MainUIManager._m.Main_OnVideoVideoRequest;
            UIOptions.OnFinish();
            ProvidersEngineInterface.Done();
            if (CpcApi.Owner != null)
                CpcApi.Owner.System_CloseApp();
        }
    }
}
