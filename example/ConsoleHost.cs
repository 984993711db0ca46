/*
 * Implements the program's owner services for a console run. Dialog requests go straight to the
 * Xamarin.Forms layout's dialog layer. Engine requests go to the one EngineStandInApi the host
 * owns. UI-thread requests go to its UiThread, and system actions such as close, sleep, power off
 * and beeps are only printed. CreateMainForm must run before Start, because Start hands the
 * layout's panel managers to MainLifeCycle, and every dialog, panel, theme and focus method
 * dereferences Layout. Closed is set only by System_CloseApp, and from then on
 * Threads_IsAppNotStoped reports false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BaseTypes;
using CPC;
using CPC.Actions;
using CPC.Engines;
using CPC.Helpers;
using CPC.UI.MenuPanels;
using NoPCL;
using UIC;
using UIC.Engines.ProgEngine;
using UIC.Engines.ProgEngine.UIPlayerForProgEngine;
using UIC.PopupDialogs;
using UIC.UIManager;
using EngineStandIn;
using FormsPlatformStandIn;
using ProgFTV.MainForm;
using Xamarin.Forms;

namespace Example
{
    /// <summary>
    /// The owner services of the program (CpcApi.ICpcOwnerApi, UicApi.IUicOwnerApi) as plain
    /// console services; the views, panels and dialogs are those of the program's Xamarin.Forms
    /// shell (ProgFTV), on Xamarin.Forms' platform stand-in, and the screen is printed from them.
    /// </summary>
    public class ConsoleHost : CpcApi.ICpcOwnerApi, UicApi.IUicOwnerApi, MainUIManager.IDispatchKeyEventBack
    {
        /// <summary>
        /// The data folder. It is the root of the Localization texts and of the Downloads folder,
        /// and it is handed to the program's start parameters.
        /// </summary>
        public readonly string DataPath;
        /// <summary>
        /// Threads_UIRun runs on this thread and both asynchronous variants post to it.
        /// CreateMainForm also hands its Post and IsUiThread to Xamarin.Forms' platform services.
        /// </summary>
        public readonly UiThread Ui = new UiThread();
        /// <summary>
        /// The one engine of the host: text saving and the AC3 query go to it directly, and Engines
        /// wraps the same instance, so both paths see one state.
        /// </summary>
        public readonly EngineStandInApi Engine = new EngineStandInApi();
        /// <summary>
        /// Answers both GetAdcEngines and GetChromecastApi, and gives its platform API to every
        /// ProgDvbEngine that Engines_CreatePlaybackEngine builds.
        /// </summary>
        public readonly ConsoleEngines Engines;
        public readonly ConsoleOs Os = new ConsoleOs();
        /// <summary>
        /// Attached to the root layout in CreateMainForm; the key-dispatch callbacks at the end
        /// read its Focused view.
        /// </summary>
        public readonly FormsFocus Focus = new FormsFocus();
        /// <summary>
        /// Null until CreateMainForm runs, so any dialog, panel or theme call made before then
        /// throws NullReferenceException.
        /// </summary>
        public PanelsLayoutManagerForms Layout;
        public ConsoleScreen Screen;
        public bool Closed = false;
        /// <summary>
        /// Only stored and read back; nothing here locks the screen orientation.
        /// </summary>
        ELockOrientation _Orientation = ELockOrientation.None;

        public ConsoleHost(string dataPath)
        {
            DataPath = dataPath;
            // Built here rather than in a field initializer because it needs the Engine instance.
            Engines = new ConsoleEngines(Engine);
        }

        public static void Say(string s)
        {
            Console.WriteLine(s);
        }

        /// <summary>
        /// Sets Xamarin.Forms' platform (its stand-in) and makes the shell's main form.
        /// </summary>
        public void CreateMainForm()
        {
            // The platform services are set before the layout is built, so the Forms views it
            // creates post work through Ui.Post and test the thread with Ui.IsUiThread.
            Device.PlatformServices = new FormsPlatformServices(Ui.Post, () => Ui.IsUiThread);
            Layout = new PanelsLayoutManagerForms();
            // Focus is bound to the root layout before ConsoleScreen gets it, so the screen starts
            // with a tracker that already follows the layout.
            Focus.Attach(Layout._RootLayout);
            Screen = new ConsoleScreen(Layout, Focus);
        }

        /// <summary>
        /// Hands the folder, the package, the services and the shell's panels to the program's start.
        /// </summary>
        public void Start(string package, string app, string longName)
        {
            // The host passes itself as CPC owner, UIC owner and Activity, so all three owner
            // interfaces resolve to this object.
            MainLifeCycle.StartParams p = new MainLifeCycle.StartParams(DataPath);
            p.PackageName = package;
            p.AppName = app;
            p.AppLongName = longName;
            p.CpcOwner = this;
            p.UicOwner = this;
            p.Activity = this;
            // These managers come from Layout, which is why CreateMainForm has to run first.
            p.LeftMenuPanelManager = Layout.LeftMenuPanelManager;
            p.VideoPanelManager = Layout.VideoPanelManager;
            p.ChannelSearchManager = Layout.ChannelSearchManager;
            p.PanelsLayout = Layout;
            p.OSDManager = Layout.OSDManager;
            p.LeftMenuPanelCaption = Layout.LeftMenuPanelCaption;
            p.Store = new StoreStandIn.StoreStandInManager();
            // the edition the platform builds itself (its GalnoTor mode)
            p.CustomModeFactory = mode => new UIC.Customization.PelroFenCustom();
            // the platform: the console's engine (its stand-in) has DVB tuners, shown on the TV
            // sources page while DVB channels are on its air
            CPC.Customization.GlobalUI.IsDVB = true;
            // the console's device has its own volume, which the program may leave to the system
            // (the audio page's "Not use device volume")
            CPC.Customization.GlobalUI.IsGlobalAudioVolumePossible = true;
            // an iOS build sells the Pro version in its store (here the store stand-in, which
            // completes no purchase)
            if (CPC.Customization.GlobalUI.CpcPlatform == CPC.Customization.ECpcPlatform.iOS)
                CPC.Customization.GlobalUI.IsPossiblePurchasePro = true;
            // The customization flags above are written before this call, so the program's start
            // already reads the values set here.
            MainLifeCycle._m.Start(p);
        }

        #region dialogs (the shell's dialog layer)

        /// <summary>
        /// Each dialog method forwards its arguments to Layout.Dialogs unchanged.
        /// </summary>
        public void PopupBaseUIElemetsDlg(EUIElementsDialogID id, DialogParams p)
        {
            Layout.Dialogs.PopupBaseUIElemetsDlg(id, p);
        }

        public void MessageBox_WithCustom(string caption, string text, CpcApi.SimpleHandler evOk, string custom, CpcApi.SimpleHandler evCustom)
        {
            Layout.Dialogs.MessageBox_WithCustom(caption, text, evOk, custom, evCustom);
        }

        public void MessageBox_List(List<string> list, int current, string caption, CpcApi.SelectItemEventHandler ev)
        {
            Layout.Dialogs.MessageBox_List(list, current, caption, ev);
        }

        public void MessageBox_Chromecast(List<ChromecastDeviceInfo> list, int current, string caption, CpcApi.SelectShromecastItemEventHandler ev)
        {
            Layout.Dialogs.MessageBox_Chromecast(list, current, caption, ev);
        }

        public void ShowCustomListDlg(List<string> list, int current, string caption, CpcApi.SelectItemEventHandler onSelect, bool notReturnFocusAfterSelect = false)
        {
            // Shows the same list dialog as MessageBox_List, with onSelect as its handler.
            Layout.Dialogs.MessageBox_List(list, current, caption, onSelect);
        }

        public void SelectFolder(string folder, UicApi.SelectFolderEventHandler SelectFolderEvent)
        {
            Layout.Dialogs.SelectFolder(folder, SelectFolderEvent);
        }

        public void SelectFileDlg(string folder, string extMask, UicApi.SelectFolderEventHandler SelectChannelEvent, bool notReturnFocusAfterSelect = false)
        {
            Layout.Dialogs.SelectFileDlg(folder, extMask, SelectChannelEvent);
        }

        public void ShowChannelSelectionDlg(ChannelID chID, UicApi.SelectChannelEventHandler SelectChannelEvent)
        {
            Layout.Dialogs.ShowChannelSelectionDlg(chID, SelectChannelEvent);
        }

        public void MessageBox_Tooltip(string text)
        {
            Layout.Dialogs.MessageBox_Tooltip(text);
        }

        #endregion

        #region ICpcOwnerApi

        public void SaveTextHandler(string fname, string text, bool isAppnedOrNew)
        {
            // The engine appends when isAppnedOrNew is true and overwrites otherwise. Write errors
            // are caught there and only noted in its journal.
            Engine.CPP_SaveText(fname, text, isAppnedOrNew);
        }

        /// <summary>
        /// Localization texts are read from Localization/NAME in the data folder; without one the
        /// keys stand for themselves.
        /// </summary>
        public Stream CreateStreamWithLocalizationText(string name)
        {
            // A null or empty name gives DataPath/Localization/English.txt, and "German.txt" gives
            // DataPath/Localization/German.txt. Localization_GetItems hands out "" for English,
            // which lands on the first case. A missing file returns null instead of throwing.
            string f = Path.Combine(DataPath, "Localization", string.IsNullOrEmpty(name) ? "English.txt" : name);
            return File.Exists(f) ? File.OpenRead(f) : null;
        }

        public bool IsAc3PossibleForProgEngine()
        {
            // With this engine, EnAPI_IsAc3Possible always returns false.
            return Engine.EnAPI_IsAc3Possible();
        }

        public EnginesSettings.EAc3PlaybackWay GetDefaultAc3Way()
        {
            // AsUsual is also the engine's Ac3Way when its codec text has no pwac3 field. Under
            // that way, the engine reports an AC3 channel as not supported (ErrorMessageAc3).
            return EnginesSettings.EAc3PlaybackWay.AsUsual;
        }

        public void Beep_Error()
        {
            Say("[beep]");
        }

        public void System_CloseApp()
        {
            // Closed is set before anything is printed, so Threads_IsAppNotStoped already returns
            // false by the time the message appears.
            Closed = true;
            Say("[app] closed");
        }

        public void System_Sleep()
        {
            Say("[app] sleep");
        }

        public void System_PowerOff()
        {
            Say("[app] power off");
        }

        public void System_TryRunAceStreamEngine()
        {
            Say("[app] no AceStream engine on this host");
        }

        public void System_OpenUrl(string url)
        {
            Os.OpenURL(url);
        }

        /// <summary>
        /// The native engine (here its stand-in) plays every way; the other players do not exist
        /// on a console.
        /// </summary>
        public BaseXtvEngine Engines_CreatePlaybackEngine(int graphID, EPlaybackEngineType way, ref string error)
        {
            // Only these three ways build a ProgDvbEngine, and ChromecastPlus differs only by the
            // true it passes to the constructor. Every other way sets error and returns null.
            switch (way)
            {
                case EPlaybackEngineType.MeldaTraEngine:
                case EPlaybackEngineType.ChromecastPlus:
                case EPlaybackEngineType.ExternalPlayerPlus:
                    bool ok;
                    ProgDvbEngine en = new ProgDvbEngine(graphID, out ok, ref error, way == EPlaybackEngineType.ChromecastPlus, Engines.GetEnginePlatformApi());
                    // When the constructor reports failure, the engine is dropped and error keeps
                    // the text the constructor wrote.
                    return ok ? en : null;
                default:
                    error = way + " is not available on this host";
                    return null;
            }
        }

        public bool Engines_IsChromecastEnabled()
        {
            return Engines.Chromecast_IsEnabled();
        }

        public bool HideKeyboardIfNeed()
        {
            // Always false: nothing is hidden on this host.
            return false;
        }

        public void Threads_UIRun(Action action)
        {
            Ui.Run(action);
        }

        public void Threads_AsyncUIRun(Action action)
        {
            // Same as Threads_AlwaysAsyncUIRun: both go through Ui.Post, and neither runs the
            // action inline.
            Ui.Post(action);
        }

        public void Threads_AlwaysAsyncUIRun(Action action)
        {
            Ui.Post(action);
        }

        public nint GetMainWinHandleForEngineStart()
        {
            // There is no native window, so the engine gets a zero handle.
            return 0;
        }

        /// <summary>
        /// The engine plays itself, or hands the stream to the console's media player
        /// (MediaPlayerPlus); there are no external players or cast devices.
        /// </summary>
        public IEnginePlusImpBase IMediaPlayerPlusOwner_CreatePlusPlayer(MediaPlayerPlus.IMediaPlayerPlusOwner owner, EUIPlayerType type)
        {
            // The cast to UIPlayerForProgEngineManager assumes that concrete owner; any other
            // owner type throws InvalidCastException here.
            if (type == EUIPlayerType.MediaPlayerPlus)
                return new MediaPlayerPlus(owner, ((UIC.Engines.UIPlayerForProgEngineManager)owner)._Engine);
            // Every type other than MediaPlayerPlus falls back to InEngine on the same Engine;
            // anything that is not InEngine is printed first.
            if (type != EUIPlayerType.InEngine)
                Say("[player] " + type + " is not available, the engine plays");
            return new InEngine(Engine);
        }

        public CPC.Engines.MP.BaseUIPlayerImplementation IMediaPlayerPlusOwner_CreatePlayerImplementation(MediaPlayerPlus.MediaPlayerOwnerForEngine owner)
        {
            return new ConsoleMediaPlayer(owner);
        }

        public CPCEngineCodecsCaps GetEngineCodecsCaps()
        {
            // No codec capabilities are claimed for the engine.
            return CPCEngineCodecsCaps.None;
        }

        #endregion

        #region IUicOwnerApi

        public void MessageBeep()
        {
            Say("[beep]");
        }

        public UicApi.IUISound GetUiSoundApi()
        {
            return Os;
        }

        public UicApi.IOsDepended GetOSDepended()
        {
            return Os;
        }

        public UicApi.IAdcEngines GetAdcEngines()
        {
            return Engines;
        }

        public UicApi.IChromecastApi GetChromecastApi()
        {
            return Engines;
        }

        /// <summary>
        /// The store's item goes into the menus while the store offers a purchase.
        /// </summary>
        public void AddPurchaseItemIfNeed(List<MenuPanelItem> list)
        {
            // The item is added only while IsPossibleMenu holds. Its caption goes through Loc, and
            // choosing it opens the PurchasesManager upgrade dialog.
            if (CPC.UI.PurchasesManager.IsPossibleMenu)
                list.Add(new MenuPanelItem(Loc.GetString("Purchase"), () => CPC.UI.PurchasesManager._m.DoUpgradeDialog()));
        }

        public void UpdateFontSize()
        {
            // Only printed; the console screen does not change its font.
            Say("[ui] font size " + UIOptions.FontSize);
        }

        public void ApplyTheme()
        {
            Layout.ApplyTheme();
        }

        public void ApplySkin()
        {
            Say("[ui] skin " + UIOptions.SkinFileName);
        }

        public int GetCurrentOsdTransparency()
        {
            // Negative settings are clamped, so -5 gives 0; values of 0 or more pass unchanged.
            return Math.Max(0, UIOptions.OsdTransparency);
        }

        public void FocusToBackButton()
        {
            Layout.LeftMenuPanelCaption.FocusToBackButton();
        }

        public ELockOrientation GetLockOrientation()
        {
            return _Orientation;
        }

        public void SetLockOrientation(ELockOrientation o)
        {
            _Orientation = o;
        }

        /// <summary>
        /// The localization texts in Localization of the data folder: their names and the IDs
        /// Localization_Set takes (the file; "" for the default English), and the name of the
        /// current one.
        /// </summary>
        public Dictionary<string, string> Localization_GetItems(out string selected, string currentLocalization)
        {
            // Maps each display name to the ID that Localization_Set takes. English is seeded with
            // the ID "", so it is offered even without a Localization folder.
            Dictionary<string, string> d = new Dictionary<string, string>();
            d["English"] = "";
            string dir = Path.Combine(DataPath, "Localization");
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, "*.txt"))
                    d[Path.GetFileNameWithoutExtension(f)] = Path.GetFileName(f);
            selected = "English";
            // The last name whose ID equals currentLocalization (null counts as "") wins. For
            // example, "German.txt" selects German, and an ID with no match leaves English.
            foreach (KeyValuePair<string, string> kv in d)
                if (kv.Value == (currentLocalization ?? ""))
                    selected = kv.Key;
            return d;
        }

        public void Localization_Set(string id)
        {
            UIOptions.Localization = id;
            // Reset runs after the new ID is stored, so whatever it reloads sees the new
            // localization.
            Loc.Reset();
        }

        public void EnableLogs(UIOptions.ELog lm)
        {
            UIOptions.EnableLog(lm);
            // Read back after EnableLog, so the log flag mirrors the state EnableLog just set; the
            // engine then gets the same mode.
            Tools.Log.bEnabledLogs = UIOptions.bLogEnabled;
            EnginePlatformApi.EnableLog(lm);
        }

        public void RefreshChannelAfterUpdateSettings()
        {
            Say("[ui] channel refreshed after the settings changed");
        }

        public void LoadSettingsAfterImportConfigs()
        {
            // Runs the pre-reload step first, then loads the settings again with the flag set to
            // true.
            UIOptions.BeforeReload();
            UIOptions.LoadSettingsIfFirstTime(true);
        }

        public void InstallApk(string fname)
        {
            Say("[app] installing is not possible on this host: " + fname);
        }

        public PclFolder GetDownloadFolder()
        {
            // The Downloads folder under DataPath, created when it is missing.
            return API.Owner.Folder_FromPath(DataPath).OpenOrCreateFolder("Downloads");
        }

        public void AddOSInfo(StringBuilder sb)
        {
            // Two lines: the operating system, then the .NET runtime.
            sb.AppendLine(System.Runtime.InteropServices.RuntimeInformation.OSDescription);
            sb.AppendLine(System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription);
        }

        public bool Threads_IsAppNotStoped()
        {
            return !Closed;
        }

        public PlaybackPanelManager.IPlaybackPanelBase CreatePlaybackPanel(bool isRadio)
        {
            return Layout.CreatePlaybackPanel(isRadio);
        }

        public void BackgroudManager_OnChangeMode(CPC.UI.EVideoPanelMode mode)
        {
            Layout.OnChangeMode(mode);
        }

        public bool MultiWindow_IsSupported()
        {
            // A single window only; the fullscreen mode is fixed, and MultiWindow_SetFullscreen
            // ignores its value.
            return false;
        }

        public UicApi.EFullScreenMode MultiWindow_GetFullscreenMode()
        {
            return UicApi.EFullScreenMode.Fullscreen;
        }

        public void MultiWindow_SetFullscreen(bool v)
        {
        }

        public bool MyKeyProcessor(MyKeycode k, bool isDown, int RepeatCount)
        {
            // Returns false for every key, so no key is taken here.
            return false;
        }

        #endregion

        #region IDispatchKeyEventBack

        public bool DispatchKeyEvent_IsTextInFocus()
        {
            // Only a Xamarin.Forms Entry counts as text input; every other focused view does not.
            return Focus.Focused is Entry;
        }

        public bool DispatchKeyEvent_NotFocused()
        {
            // True when no view has focus at all.
            return Focus.Focused == null;
        }

        public bool DispatchKeyEvent_TryHideMessageBoxes()
        {
            return Layout.Dialogs.TryHideMessageBoxes();
        }

        #endregion
    }
}
