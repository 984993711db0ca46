/*
 * Contains the concrete customizations, the GlobalUI static switches they and the base read, and
 * Manager, which picks one customization at start-up. InitCustomization matches the package name,
 * then falls back to the long and short app names, and stores the chosen BaseCustom in
 * Manager.Current; with no match Current keeps its earlier value, NormalVersion by default.
 * Several subclass constructors write shared static provider state, such as enable flags, preset
 * caption and URL, generated-URL defaults and channel numbering. That state therefore depends on
 * which subclass was built. GetUrlIptvCustom2 also hooks channel import to adjust each imported
 * channel.
 */
using System;
using System.Collections.Generic;
using BaseTypes;
using ChList;
using Providers;
using Providers.Devices;
using static Providers.Devices.NetProviders;
using Tools;
using ExchangeHub;
using CPC;
using CPC.Customization;
using CPC.UI;
using CPC.Engines.ProgEngine;
using CPC.Actions;
using CPC.PEWrapper;
using ProvidersEngine;

namespace CPC.Customization
{
    /// <summary>
    /// Default customization: shows the timeline TV that the base hides, and hides devices matching
    /// GlobalUI.NotSupportedDevices.
    /// </summary>
    class NormalVersion : BaseCustom
    {
        public NormalVersion()
        {

        }

        /// <summary>
        /// Only TimelineTV is turned to shown; every other flag keeps the base rules, including
        /// NewVersionNotificator following bDisableAutoupdateApp.
        /// </summary>
        public override bool IsHide(EHideFlags f)
        {
            if (f == EHideFlags.TimelineTV)
                return false;

            return base.IsHide(f);
        }

        /// <summary>
        /// A device is hidden when any entry in GlobalUI.NotSupportedDevices matches it by
        /// IsSameNetBase. A null list or an empty list hides nothing.
        /// </summary>
        public override bool IsHideThisDevice(BaseTypes.DeviceID devID)
        {
            if (GlobalUI.NotSupportedDevices == null)
                return false;

            foreach (DeviceID id in GlobalUI.NotSupportedDevices)
            {
                if (id.IsSameNetBase(devID))
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Has no overrides, so it behaves exactly like BaseCustom, including the hidden TimelineTV.
    /// </summary>
    class ElravikCustom : BaseCustom
    {
        public ElravikCustom()
        {
        }
    }
}

namespace CPC.Customization
{
    /// <summary>
    /// Process-wide mutable static switches with their starting values; whatever assigns them
    /// before they are read decides the behavior. BaseCustom reads CpcPlatform and
    /// bDisableAutoupdateApp, and NormalVersion reads NotSupportedDevices.
    /// </summary>
    public class GlobalUI
    {
        /// <summary>
        /// Android by default, which makes BaseCustom.GetAppEdition return " BETA" because it is
        /// not Window.
        /// </summary>
        public static ECpcPlatform CpcPlatform = ECpcPlatform.Android;

        public static string LastVersionOnSiteCfgPrefix = "Droid";

        public static bool IsAdsVersion2 = false;

        public static bool IsPossiblePurchasePro = false;

        public static bool IsDVB = false;

        public static bool IsOpenMAXPossible = true;

        public static bool IsFFMpegPossible = true;

        public static bool IsProgDVBEnginePossible = true;

        public static bool IsExoplayerPossible = false;

        public static bool IsMPPlusHLSPossible = false;

        public static bool IsExternalPossible = false;

        public static bool IsWinCodecsMode = false;

        public static bool IsSpDifPossible = false;

        public static bool IsGlobalAudioVolumePossible = false;

        public static bool IsOnlyTouchUI = false;

        public static bool bFixedLogsAndNoExportImport = false;

        public static bool bOnlyEpgList = false;

        public static bool bDisableInstallApk = false;

        /// <summary>
        /// When true, the base IsHide hides the new-version notificator, which also stops
        /// OnVersionFromSiteEvent from showing its popup.
        /// </summary>
        public static bool bDisableAutoupdateApp = false;

        public static bool bAllowLogosFromFolder = true;

        public static bool bAccessOnlyToAppDataFolder = false;

        public static bool IsEpgGridPossible = true;

        public static bool bPossibleEditList = true;

        public static bool bPossibleLockOrientation = true;

        public static bool bPossibleEqualizer = true;

        public static bool bPossibleStartAfterBoot = false;

        /// <summary>
        /// Null by default, which NormalVersion treats as having no unsupported devices.
        /// </summary>
        public static List<DeviceID> NotSupportedDevices = null;

        public static bool bScreenShortMode = false;

        public static bool bDemoVideoMode = false;

        public static bool bScreenShortModeOrDemoVideoMode = false;

        public static bool bDefault_ForceExitDialog = true;

        public static string VersionHistoryFileName = "xtv.test.txt";

        public static bool bTransparentUiBackground = false;
        public static bool bNeedApplicationWindowHeader = false;
        public static bool bNeedMinFullscreenAndCloseButtons = false;

        public static bool bImpossibleChangeOrientation = false;
    }
}

namespace CPC.Customization
{
    public class Manager
    {
        /// <summary>
        /// Taken from the appname argument at the start of InitCustomization, before any matching.
        /// </summary>
        public static string OrigenalAppName;

        /// <summary>
        /// Factory supplied by the caller. InitCustomization calls it for a single package name
        /// only, passing GalnoTor, and stores its result as Current.
        /// </summary>
        public delegate BaseCustom CreateCustomModePro(EGarroDorCustomMode mode);

        /// <summary>
        /// pkg_name is tested first. Only when it matches no case are applongname and then appname
        /// tried, so the first match wins. A null pkg_name lands in the default branch, and
        /// unmatched input leaves Current unchanged. proc is invoked in only one case, so it is not
        /// called for any other package.
        /// </summary>
        public static void InitCustomization(string pkg_name, string appname, string applongname, CreateCustomModePro proc)
        {
            OrigenalAppName = appname;

            // Two package names share this case and get the same customization.
            switch (pkg_name)
            {
                case "team.bridadex.android.mediaengine":
                case "team.bridadex.android.demotvengine.beta":
                    Current = new Customization.Bridadex.BridadexCustom();
                    break;

                case "com.meldatra.progtva_client":
                    Current = new XtreamCodesCustom();
                    break;

                case "com.meldatra.progtva_pt2":
                    Current = new GetUrlIptvCustom2();
                    break;

                case "com.meldatra.progtva_Infinity":
                    Current = new InfinityCustom();
                    break;

                case "com.meldatra.progtva_magic":
                    Current = proc(EGarroDorCustomMode.GalnoTor);
                    break;

                case "com.meldatra.progtva_preseturl":
                    Current = new PresetUrlIptvCustom();
                    break;

                case "com.meldatra.ixtedex":
                    Current = new IxteDexCustom();
                    break;

                case "com.meldatra.progtva_elravik":
                    Current = new ElravikCustom();
                    break;

                case "com.meldatra.progtva_welrilio":
                    Current = new WelriLioCustom();
                    break;

                case "com.meldatra.progtva_evsalio":
                    Current = new EVSALIOCustom();
                    break;

                case "com.meldatra.progtva_TurkmenistanIptv":
                    Current = new TurkmenistanIptvCustom();
                    break;

                default:
                    if (applongname == "GarroDor ObtaNix")
                    {
                        Current = new ObtaNixCustom();
                    }
                    else if (appname == "ProgRadio")
                    {
                        Current = new ProgRadioCustom();
                    }
                    else if (appname == "Smash IPTV")
                    {
                        Current = new ValnoVanCustom();
                    }
                    else if (appname == "BraviTia Pro")
                    {
                        // For this app name, the app is asked to close once the current UTC time
                        // passes a fixed cutoff. Current is still assigned by the next statement
                        // in this method.
                        if (DateTime.UtcNow > new DateTime(2016, 09, 20))
                        {
                            CpcApi.Owner.System_CloseApp();
                        }
                        Current = new ObdeToCustom();
                    }
                    break;
            }
        }

        /// <summary>
        /// True only for the one package that InitCustomization builds through the supplied
        /// factory.
        /// </summary>
        public static bool IsBoolDefault(string pkgname)
        {
            return pkgname == "com.meldatra.progtva_magic";
        }

        /// <summary>
        /// Starts as NormalVersion, so a customization is available before or without
        /// InitCustomization, which may replace it.
        /// </summary>
        public static BaseCustom Current = new NormalVersion();

        /// <summary>
        /// None and an empty string at start; nothing in this class changes them.
        /// </summary>
        public static BaseEngineCP.ECustomMode EngineCustomMode = BaseEngineCP.ECustomMode.None;

        public static string EngineCustomModeParams = "";
    }
}

namespace CPC.Customization
{
    /// <summary>
    /// Preset-M3U customization. The constructor turns the Internet TV provider's default off and
    /// sets the preset caption and playlist URL on the shared PresetM3uIPTVProvider static fields.
    /// </summary>
    class IxteDexCustom : BaseCustom
    {
        public IxteDexCustom()
        {
            NetProviders.g_InternetTV.m_bDefaultEnabled = false;

            PresetM3uIPTVProvider.g_PresetCaption = "IxteDex";
            PresetM3uIPTVProvider.g_PresetM3uUrl = "http://tv.ixtedex.example/IxteDexWiFiTV.m3u";
        }

        /// <summary>
        /// Hides only the new-version notificator. Because base is not called, TimelineTV and every
        /// other flag are shown.
        /// </summary>
        public override bool IsHide(EHideFlags f)
        {
            switch (f)
            {
                case EHideFlags.NewVersionNotificator:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Turns the preset M3U provider's default on and Internet TV off, then adds the preset
        /// provider to the caller's list. Both writes go to shared static provider objects, so
        /// every later reader sees them.
        /// </summary>
        public override void AddCustomMetaProviders(List<MetaProvider> list)
        {
            NetProviders.g_PresetM3uIptv.m_bDefaultEnabled = true;
            NetProviders.g_InternetTV.m_bEnabled = false;

            list.Add(NetProviders.g_PresetM3uIptv);
        }

        /// <summary>
        /// Adds the preset provider's base device ID to forceEnabledList.
        /// </summary>
        public override void GetForcedDevices(List<BaseTypes.DeviceIDWT> forceEnabledList)
        {
            forceEnabledList.Add(NetProviders.g_PresetM3uIptv.m_BaseDeviceID);
        }
    }

    /// <summary>
    /// Same preset-M3U setup as IxteDexCustom with its own caption. Adds a custom TV-sources action
    /// and reports the preset caption as the edition.
    /// </summary>
    class PresetUrlIptvCustom : BaseCustom
    {
        public PresetUrlIptvCustom()
        {
            NetProviders.g_InternetTV.m_bDefaultEnabled = false;

            PresetM3uIPTVProvider.g_PresetCaption = "Provider test";
            PresetM3uIPTVProvider.g_PresetM3uUrl = "http://meldatra.example";
        }

        /// <summary>
        /// Returns the caption itself, with no leading space, unlike the base Window branch.
        /// </summary>
        public override string GetAppEdition()
        {
            return PresetM3uIPTVProvider.g_PresetCaption;
        }

        /// <summary>
        /// Hides TV sources on first start and the new-version notificator; all other flags,
        /// TimelineTV included, are shown.
        /// </summary>
        public override bool IsHide(EHideFlags f)
        {
            switch (f)
            {
                case EHideFlags.TvSourcesOnFirstStart:
                    return true;

                case EHideFlags.NewVersionNotificator:
                    return true;
            }

            return false;
        }

        public override void AddCustomMetaProviders(List<MetaProvider> list)
        {
            NetProviders.g_PresetM3uIptv.m_bDefaultEnabled = true;
            NetProviders.g_InternetTV.m_bEnabled = false;

            list.Add(NetProviders.g_PresetM3uIptv);
        }

        public override void GetForcedDevices(List<BaseTypes.DeviceIDWT> forceEnabledList)
        {
            forceEnabledList.Add(NetProviders.g_PresetM3uIptv.m_BaseDeviceID);
        }

        /// <summary>
        /// Looks up the live provider for the preset device's ID and falls back to the base
        /// TvSources panel when there is none. Otherwise it opens that provider type's basic
        /// dialog; on a true result MyAfterTVSourceResultAction queues a full channel-list and EPG
        /// update.
        /// </summary>
        public override void OnShowTvSources()
        {
            Provider p = ProvidersManager._m.FindProviderForDeviceID(NetProviders.g_PresetM3uIptv.m_BaseDeviceID.m_ID);

            if (p == null)
                base.OnShowTvSources();
            else
                p.GetProviderType().ShowBasicDialog(new DialogOwner(null), new MyAfterTVSourceResultAction(p));
        }
    }
}

namespace CPC.Customization
{
    /// <summary>
    /// Registers the "ProgRadio" list ID on construction and hides two first-start screens.
    /// </summary>
    class ProgRadioCustom : BaseCustom
    {
        public ProgRadioCustom()
        {
            Providers.InternetTV.ListIDManager.AddItvListID("ProgRadio");
        }

        /// <summary>
        /// Hides only TvSourcesOnFirstStart and ChannelListOnFirstStartInPlaceOfMainMenu;
        /// TimelineTV is shown because base is not consulted.
        /// </summary>
        public override bool IsHide(EHideFlags f)
        {
            switch (f)
            {
                case EHideFlags.TvSourcesOnFirstStart:
                    return true;

                case EHideFlags.ChannelListOnFirstStartInPlaceOfMainMenu:
                    return true;
            }

            return false;
        }
    }
}

namespace CPC.Customization
{
    class BaseGenUrlIptvCustom : BaseCustom
    {
        public BaseGenUrlIptvCustom()
        {
            // A new list is assigned rather than appended to, so only the entry added here
            // remains. A subclass constructor runs after this one and can replace it again, as
            // GetUrlIptvCustom2 does.
            GenUrlIptvProvider.g_DefaultValues = new List<GenUrlIptvProvider.DefaultValue>();
            GenUrlIptvProvider.g_DefaultValues.Add(new GenUrlIptvProvider.DefaultValue("IPTV", 
                "http://iptv-panel.example:8080/get.php?username=@login@&password=@password@&type=m3u_plus&output=hls", 
                "", 480));

            NetProviders.g_InternetTV.m_bEnabled = false;
            NetProviders.g_GenUrlIPTV.m_bDefaultEnabled = true;
        }

        /// <summary>
        /// Hides URLs in reports and the new-version notificator; every other flag, TimelineTV
        /// included, is shown.
        /// </summary>
        public override bool IsHide(EHideFlags f)
        {
            switch (f)
            {
                case EHideFlags.UrlsInReport:
                    return true;

                case EHideFlags.NewVersionNotificator:
                    return true;
            }

            return false;
        }

        public override void AddCustomMetaProviders(List<MetaProvider> list)
        {
            list.Add(NetProviders.g_GenUrlIPTV);
        }

        /// <summary>
        /// Same pattern as the preset customization, keyed on the generated-URL provider's base
        /// device ID and falling back to the base panel when the provider is not found.
        /// </summary>
        public override void OnShowTvSources()
        {
            Provider p = ProvidersManager._m.FindProviderForDeviceID(NetProviders.g_GenUrlIPTV.m_BaseDeviceID.m_ID);

            if (p == null)
                base.OnShowTvSources();
            else
                p.GetProviderType().ShowBasicDialog(new DialogOwner(null), new MyAfterTVSourceResultAction(p));
        }
    }

    /// <summary>
    /// Generated-URL variant with its own template that also carries an EPG URL, channel numbering
    /// by name, the MediaPlayer engine and longer buffering. It also has an import handler that
    /// fixes ratio and captions.
    /// </summary>
    class GetUrlIptvCustom2 : BaseGenUrlIptvCustom
    {
        public GetUrlIptvCustom2()
        {
            // Runs after the BaseGenUrlIptvCustom constructor, so this list replaces the one set
            // there; the provider enable flags set by the base constructor still apply.
            GenUrlIptvProvider.g_DefaultValues = new List<GenUrlIptvProvider.DefaultValue>();
            GenUrlIptvProvider.g_DefaultValues.Add(new GenUrlIptvProvider.DefaultValue("IPTV",
                "http://iptv-server.example:8000/get.php?username=@login@&password=@password@&type=m3u&output=mpegts",
                "http://epg.example/epg/guide.xml",
                480));

            // Writes a shared channel-list option: the default numbering strategy becomes ChName.
            ChListOptions._m.m_DefaultChNumberStrategy = ChListOptions.EChNumberStrategy.ChName;
        }

        /// <summary>
        /// _bImportChannelsInited guards the subscription in IsCustomFirstPanelAfterStart and
        /// _bImportChannelsEvent guards the one in OnAfterEngineInit. Each flag stops only its own
        /// method from subscribing again.
        /// </summary>
        bool _bImportChannelsInited = false;
        bool _bImportChannelsEvent = false;

        /// <summary>
        /// Sets LeftKeyForBack to false and ChannelListOnFirstTap to true and leaves every other
        /// option to the base. For example, DefaultIs24HMode still follows TimeFormat.
        /// </summary>
        public override bool GetDefault_BoolValue(EBool v)
        {
            switch (v)
            {
                case EBool.LeftKeyForBack:
                    return false;

                case EBool.ChannelListOnFirstTap:
                    return true;
            }

            return base.GetDefault_BoolValue(v);
        }

        public override Engines.EnginesSettings.EEngine GetDefault_Engine()
        {
            return Engines.EnginesSettings.EEngine.MediaPlayer;
        }

        /// <summary>
        /// 4000, twice the base default of 2000.
        /// </summary>
        public override int GetDefault_BufferingMS()
        {
            return 4000;
        }

        /// <summary>
        /// Subscribes only when ChannelList._m is not null. If it is null the flag stays false, so
        /// a later call can still subscribe.
        /// </summary>
        public override void OnAfterEngineInit()
        {
            if (ChannelList._m != null)
            {
                if (!_bImportChannelsEvent)
                {
                    _bImportChannelsEvent = true;
                    ChList.ChannelList.OnAsyncImportChannelButBeforeSave += OnAsyncImportChannel;
                }
            }
        }

        /// <summary>
        /// With an empty channel list, the first call switches the main UI to WaitingUpdateOfList,
        /// if the main activity API exists, and subscribes the import handler. It returns true on
        /// every call while the count stays zero, and false once channels exist or when
        /// ChannelList._m is null.
        /// </summary>
        public override bool IsCustomFirstPanelAfterStart()
        {
            if (ChannelList._m != null && ChannelList._m.GetChannelsCount() == 0)
            {
                if (!_bImportChannelsInited)
                {
                    UI.IUIMainApi api = CpcApi.UICOwner.GetMainActivityApi();
                    if (api != null)
                        api.IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.WaitingUpdateOfList, EVideoPanelMode.NoneExt, new MenuPanelInitParams());
                    // Set even when api was null, so the panel switch is not retried on later
                    // calls.
                    _bImportChannelsInited = true;
                    ChList.ChannelList.OnAsyncImportChannelButBeforeSave += OnAsyncImportChannel;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handler for ChannelList.OnAsyncImportChannelButBeforeSave. Returns at once when Channels
        /// is null; otherwise it sets every channel's ratio to 16:9 and removes each "(*)" from its
        /// caption. Example: "News (*) HD" becomes "News  HD", because Replace keeps both
        /// surrounding spaces and Trim strips only the ends.
        /// </summary>
        void OnAsyncImportChannel(ImportChannelsParams _params)
        {
            if (_params.Channels == null)
                return;
            foreach (Channel c in _params.Channels)
            {
                c.m_Ratio = new Ratio(16, 9);

                if (c.m_Caption.IndexOf("(*)") >= 0)
                {
                    c.m_Caption = c.m_Caption.Replace("(*)", "").Trim();
                }
            }
        }
    }
}
