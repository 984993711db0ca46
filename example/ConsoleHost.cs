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

namespace Example
{
    /// <summary>
    /// The owner services of the program (CpcApi.ICpcOwnerApi, UicApi.IUicOwnerApi) as plain
    /// console services: what a UI would show is printed; a dialog waits for the next command
    /// (ok / cancel / custom / choose N / path P) and any other command closes it with its
    /// default button (cancel).
    /// </summary>
    public class ConsoleHost : CpcApi.ICpcOwnerApi, UicApi.IUicOwnerApi, MainUIManager.IDispatchKeyEventBack
    {
        public readonly string DataPath;
        public readonly UiThread Ui = new UiThread();
        public readonly EngineStandInApi Engine = new EngineStandInApi();
        public readonly ConsoleEngines Engines;
        public readonly ConsoleOs Os = new ConsoleOs();
        public readonly ConsoleViewCreator Views = new ConsoleViewCreator();
        public bool Closed = false;
        ELockOrientation _Orientation = ELockOrientation.None;

        public ConsoleHost(string dataPath)
        {
            DataPath = dataPath;
            Engines = new ConsoleEngines(Engine);
        }

        public static void Say(string s)
        {
            Console.WriteLine(s);
        }

        /// <summary>
        /// Hands the folder, the package and the services to the program's start.
        /// </summary>
        public void Start(string package, string app, string longName)
        {
            MainLifeCycle.StartParams p = new MainLifeCycle.StartParams(DataPath);
            p.PackageName = package;
            p.AppName = app;
            p.AppLongName = longName;
            p.CpcOwner = this;
            p.UicOwner = this;
            p.Activity = this;
            p.LeftMenuPanelManager = new ConsoleLeftMenuPanelManager(Views);
            p.VideoPanelManager = new ConsoleVideoPanelManager();
            p.ChannelSearchManager = new ConsoleChannelSearchManager();
            p.OSDManager = new ConsoleOsdManager();
            p.LeftMenuPanelCaption = new ConsoleMenuCaption();
            p.Store = new StoreStandIn.StoreStandInManager();
            MainLifeCycle._m.Start(p);
        }

        #region dialogs

        /// <summary>
        /// The dialog waiting for its answer, or null.
        /// </summary>
        public class PendingDialog
        {
            public string Caption;
            public Action Ok;
            public Action Custom;
            public Action Cancel;
            public Action<int> Choose;
            public Action<string> Path;
        }

        public PendingDialog Pending;

        void Show(PendingDialog d, string caption, string text, IList<string> items, int current, string buttons)
        {
            if (Pending != null)
                CloseDialog(false);
            StringBuilder sb = new StringBuilder();
            sb.Append("[dialog] ").Append(string.IsNullOrEmpty(caption) ? "" : caption);
            if (!string.IsNullOrEmpty(text))
                sb.Append(string.IsNullOrEmpty(caption) ? "" : ": ").Append(text.Replace("\n", " / "));
            Say(sb.ToString());
            if (items != null)
                for (int i = 0; i < items.Count; i++)
                    Say(string.Format("  {0}{1}. {2}", i == current ? "*" : " ", i, items[i]));
            Say("  (" + buttons + ")");
            d.Caption = caption;
            Pending = d;
        }

        /// <summary>
        /// The default button: the dialog closes without its action.
        /// </summary>
        public void CloseDialog(bool say)
        {
            PendingDialog d = Pending;
            Pending = null;
            if (d == null)
                return;
            if (say)
                Say("[dialog closed] " + (d.Caption ?? ""));
            if (d.Cancel != null)
                d.Cancel();
        }

        public void PopupBaseUIElemetsDlg(EUIElementsDialogID id, DialogParams p)
        {
            PopupUIElemetsBaseContext ctx = PopupUIElemetsBaseContext.Create(id, p);
            string caption = p.Caption;
            if (ctx != null)
            {
                try
                {
                    ctx.InitElemets(new UIC.UIElemetModels.MyBundle(), Views.BeginPage(), new DialogOwner(this));
                    if (string.IsNullOrEmpty(caption))
                        caption = ctx.GetCaption();
                }
                catch (Exception e)
                {
                    Say("[dialog views] " + Program.ErrorText(e));
                }
            }
            PendingDialog d = new PendingDialog();
            if (ctx != null)
            {
                d.Ok = () => ctx.DoSelfOK(false);
                d.Cancel = () => ctx.OnCancel();
                if (ctx.GetCustomButtomCaptionOrNull() != null)
                    d.Custom = () => ctx.DoCustomButton();
            }
            else
            {
                d.Ok = p.OKEvent == null ? null : new Action(() => p.OKEvent());
                d.Custom = p.CustomEvent == null ? null : new Action(() => p.CustomEvent());
            }
            string texts = Views.RenderText();
            Show(d, id.ToString() + (string.IsNullOrEmpty(caption) ? "" : " " + caption), string.IsNullOrEmpty(texts) ? p.Text : texts, null, -1,
                d.Custom != null ? "ok / custom / cancel" : "ok / cancel");
        }

        class DialogOwner : IPopupPopupUIElemetsContextOwner
        {
            readonly ConsoleHost _Host;
            public DialogOwner(ConsoleHost h) { _Host = h; }
            public void IPopupPopupUIElemetsContextOwner_Close()
            {
                _Host.Pending = null;
                Say("[dialog closed]");
            }
        }

        public void MessageBox_WithCustom(string caption, string text, CpcApi.SimpleHandler evOk, string custom, CpcApi.SimpleHandler evCustom)
        {
            PendingDialog d = new PendingDialog();
            d.Ok = evOk == null ? null : new Action(() => evOk());
            d.Custom = evCustom == null ? null : new Action(() => evCustom());
            Show(d, caption, text, null, -1, "ok / custom: " + custom + " / cancel");
        }

        public void MessageBox_List(List<string> list, int current, string caption, CpcApi.SelectItemEventHandler ev)
        {
            PendingDialog d = new PendingDialog();
            d.Choose = i => ev(i);
            Show(d, caption, null, list, current, "choose N / cancel");
        }

        public void MessageBox_Chromecast(List<ChromecastDeviceInfo> list, int current, string caption, CpcApi.SelectShromecastItemEventHandler ev)
        {
            List<string> names = new List<string>();
            foreach (ChromecastDeviceInfo c in list)
                names.Add(c.Name);
            PendingDialog d = new PendingDialog();
            d.Choose = i => ev(list, i);
            Show(d, caption, null, names, current, "choose N / cancel");
        }

        public void ShowCustomListDlg(List<string> list, int current, string caption, CpcApi.SelectItemEventHandler onSelect, bool notReturnFocusAfterSelect = false)
        {
            MessageBox_List(list, current, caption, onSelect);
        }

        public void SelectFolder(string folder, UicApi.SelectFolderEventHandler SelectFolderEvent)
        {
            PendingDialog d = new PendingDialog();
            d.Path = s => SelectFolderEvent(s);
            Show(d, "Select folder", folder, null, -1, "path P / cancel");
        }

        public void SelectFileDlg(string folder, string extMask, UicApi.SelectFolderEventHandler SelectChannelEvent, bool notReturnFocusAfterSelect = false)
        {
            PendingDialog d = new PendingDialog();
            d.Path = s => SelectChannelEvent(s);
            Show(d, "Select file " + extMask, folder, null, -1, "path P / cancel");
        }

        public void ShowChannelSelectionDlg(ChannelID chID, UicApi.SelectChannelEventHandler SelectChannelEvent)
        {
            List<Channel> channels = new List<Channel>();
            ChList.ChannelTree tree = ChList.ChannelList._m == null ? null : ChList.ChannelList._m.GetCurrentTree();
            if (tree != null)
                foreach (ChList.Node n in tree)
                    if (n.Channel != null)
                        channels.Add(n.Channel);
            List<string> names = new List<string>();
            int cur = -1;
            for (int i = 0; i < channels.Count; i++)
            {
                names.Add(channels[i].m_Caption);
                if (channels[i].m_ID.CompareIDes(chID) == 0)
                    cur = i;
            }
            PendingDialog d = new PendingDialog();
            d.Choose = i => SelectChannelEvent(channels[i].m_ID);
            Show(d, "Select channel", null, names, cur, "choose N / cancel");
        }

        public void MessageBox_Tooltip(string text)
        {
            Say("[tooltip] " + text);
        }

        #endregion

        #region ICpcOwnerApi

        public void SaveTextHandler(string fname, string text, bool isAppnedOrNew)
        {
            Engine.CPP_SaveText(fname, text, isAppnedOrNew);
        }

        /// <summary>
        /// Localization texts are read from Localization/NAME in the data folder; without one the
        /// keys stand for themselves.
        /// </summary>
        public Stream CreateStreamWithLocalizationText(string name)
        {
            string f = Path.Combine(DataPath, "Localization", string.IsNullOrEmpty(name) ? "English.txt" : name);
            return File.Exists(f) ? File.OpenRead(f) : null;
        }

        public bool IsAc3PossibleForProgEngine()
        {
            return Engine.EnAPI_IsAc3Possible();
        }

        public EnginesSettings.EAc3PlaybackWay GetDefaultAc3Way()
        {
            return EnginesSettings.EAc3PlaybackWay.AsUsual;
        }

        public void Beep_Error()
        {
            Say("[beep]");
        }

        public void System_CloseApp()
        {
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
            switch (way)
            {
                case EPlaybackEngineType.MeldaTraEngine:
                case EPlaybackEngineType.ChromecastPlus:
                case EPlaybackEngineType.ExternalPlayerPlus:
                    bool ok;
                    ProgDvbEngine en = new ProgDvbEngine(graphID, out ok, ref error, way == EPlaybackEngineType.ChromecastPlus, Engines.GetEnginePlatformApi());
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
            return false;
        }

        public void Threads_UIRun(Action action)
        {
            Ui.Run(action);
        }

        public void Threads_AsyncUIRun(Action action)
        {
            Ui.Post(action);
        }

        public void Threads_AlwaysAsyncUIRun(Action action)
        {
            Ui.Post(action);
        }

        public nint GetMainWinHandleForEngineStart()
        {
            return 0;
        }

        /// <summary>
        /// The engine plays itself, or hands the stream to the console's media player
        /// (MediaPlayerPlus); there are no external players or cast devices.
        /// </summary>
        public IEnginePlusImpBase IMediaPlayerPlusOwner_CreatePlusPlayer(MediaPlayerPlus.IMediaPlayerPlusOwner owner, EUIPlayerType type)
        {
            if (type == EUIPlayerType.MediaPlayerPlus)
                return new MediaPlayerPlus(owner, ((UIC.Engines.UIPlayerForProgEngineManager)owner)._Engine);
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
            if (CPC.UI.PurchasesManager.IsPossibleMenu)
                list.Add(new MenuPanelItem(Loc.GetString("Purchase"), () => CPC.UI.PurchasesManager._m.DoUpgradeDialog()));
        }

        public void UpdateFontSize()
        {
            Say("[ui] font size " + UIOptions.FontSize);
        }

        public void ApplyTheme()
        {
            Say("[ui] theme " + UIOptions.ColorScheme);
        }

        public void ApplySkin()
        {
            Say("[ui] skin " + UIOptions.SkinFileName);
        }

        public int GetCurrentOsdTransparency()
        {
            return Math.Max(0, UIOptions.OsdTransparency);
        }

        public void FocusToBackButton()
        {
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
        /// The localization texts in Localization of the data folder.
        /// </summary>
        public Dictionary<string, string> Localization_GetItems(out string selected, string currentLocalization)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            d[""] = "English";
            string dir = Path.Combine(DataPath, "Localization");
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, "*.txt"))
                    d[Path.GetFileName(f)] = Path.GetFileNameWithoutExtension(f);
            selected = currentLocalization ?? "";
            return d;
        }

        public void Localization_Set(string id)
        {
            UIOptions.Localization = id;
            Loc.Reset();
        }

        public void EnableLogs(UIOptions.ELog lm)
        {
            UIOptions.EnableLog(lm);
            Tools.Log.bEnabledLogs = UIOptions.bLogEnabled;
            EnginePlatformApi.EnableLog(lm);
        }

        public void RefreshChannelAfterUpdateSettings()
        {
            Say("[ui] channel refreshed after the settings changed");
        }

        public void LoadSettingsAfterImportConfigs()
        {
            UIOptions.BeforeReload();
            UIOptions.LoadSettingsIfFirstTime(true);
        }

        public void InstallApk(string fname)
        {
            Say("[app] installing is not possible on this host: " + fname);
        }

        public PclFolder GetDownloadFolder()
        {
            return API.Owner.Folder_FromPath(DataPath).OpenOrCreateFolder("Downloads");
        }

        public void AddOSInfo(StringBuilder sb)
        {
            sb.AppendLine(System.Runtime.InteropServices.RuntimeInformation.OSDescription);
            sb.AppendLine(System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription);
        }

        public bool Threads_IsAppNotStoped()
        {
            return !Closed;
        }

        public PlaybackPanelManager.IPlaybackPanelBase CreatePlaybackPanel(bool isRadio)
        {
            return new ConsolePlaybackPanel(isRadio);
        }

        public void BackgroudManager_OnChangeMode(CPC.UI.EVideoPanelMode mode)
        {
        }

        public bool MultiWindow_IsSupported()
        {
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
            return false;
        }

        #endregion

        #region IDispatchKeyEventBack

        public bool DispatchKeyEvent_IsTextInFocus()
        {
            return false;
        }

        public bool DispatchKeyEvent_NotFocused()
        {
            return false;
        }

        public bool DispatchKeyEvent_TryHideMessageBoxes()
        {
            if (Pending == null)
                return false;
            CloseDialog(true);
            return true;
        }

        #endregion
    }
}
