/*
 * Supplies the default customization the app consults. It decides which UI features are hidden,
 * which first-run option values apply, which extra providers and devices are registered, and what
 * happens at start-up, on back presses and when menus are built. Each virtual method gives a
 * neutral or default answer, so a subclass overrides only what differs, and Manager stores the
 * chosen instance in Manager.Current. Hidden features and boolean defaults are keyed by the two
 * nested enums. Several answers read GlobalUI static fields, the display format or
 * DefaultValuesBackApi at call time, so they reflect state set before the call rather than
 * constants.
 */
using System;
using System.Collections.Generic;
using System.Text;
using static Providers.Devices.NetProviders;
using Tools;
using ExchangeHub.AppUpdate;
using ProvidersEngine;
using CPC.UI.MenuPanels;
using ChList;
using Providers;
using CPC.Actions;
using BaseTypes;
using CPC.UI;
using CPC.Engines.ProgEngine;
using ExchangeHub;

namespace CPC.Customization
{
    public class BaseCustom : Providers.Devices.IDeviceFilder
    {
        /// <summary>
        /// Keys of features a customization may hide; IsHide takes one and true means hidden. In
        /// the base class only TimelineTV and NewVersionNotificator can come back as hidden.
        /// </summary>
        public enum EHideFlags
        {
            TvSources,
            TvSourcesOnFirstStart,
            Update,
            HideDisableOfNotifications,
            MeldaTraEngine,
            ImportExport,
            ParentControlOptions,
            DebugOptions,
            ResizeMenu,
            SearchChannels,
            Menu_EqualizarInTVMode,
            Menu_Timeshift,
            Menu_DeleteOrProperites,
            HideChannelListsOption,
            AboutMe_SupportEmail,
            AboutMe_Rate,
            AboutMe_OSInfo,
            AboutMe_BasedOnGarroDor,
            AboutMe_Credits,
            SplashAds,
            ChannelFormatInOSDChannelInfo,
            TrafficGraphInOSDChannelInfo,
            NewVersionNotificator,
            PermissionsDialog,
            ChannelListOnFirstStartInPlaceOfMainMenu,
            ChannelNumberSettings,
            LongPressOnChannel,
            TooltipsMessageBoxs,
            SearchByNumber,
            UrlsInReport,
            NotAskParentControlPswForTvSources,
            History,
            ListOfTrees,
            OpenURL,
            Edit,
            Site,
            ChListManual_PAM,
            TvSources_Import,
            TimelineTV,
            Timeline,
            Grid_nowLine,
            EpgContextMenu,
            EpgToolbar,
        }

        /// <summary>
        /// Keys of boolean options whose first-run default is produced by GetDefault_BoolValue; a
        /// subclass changes single entries by overriding that method.
        /// </summary>
        public enum EBool
        {
            LeftKeyForBack,
            SavePictureFromPrev,
            SelectNotAc3AudioIfPossible,
            CustomTVSources,
            DefaultIs24HMode,
            DefaultCyclicMoving,
            DefaultMediaPlayerForTsPlayback,
            VolumeInCenter,
            GuideIfFirstInContextMenu,
            ForceUpdateAllOnStart,
            ForceAllChannelsForFirstChannelOnStart,
            PossibleDisableIptvUrlGenProvider,
            HighVisibleColorScheme,
            ChannelListOnFirstTap,
            NoExitFromWaitingOfChannelListUpdatePage,
            AlwaysToShowTime,
            StartApplicationAfterBoot,
        }

        public BaseCustom()
        {
        }

        /// <summary>
        /// TimelineTV is always hidden. NewVersionNotificator is hidden exactly when
        /// GlobalUI.bDisableAutoupdateApp is set, so turning off auto-update also silences the
        /// popup in OnVersionFromSiteEvent. Every other flag falls through to false, meaning shown.
        /// An override that never calls base drops both rules; NormalVersion un-hides TimelineTV
        /// but still calls base for the rest.
        /// </summary>
        public virtual bool IsHide(EHideFlags f)
        {
            switch (f)
            {
                case EHideFlags.TimelineTV:
                    return true;

                case EHideFlags.NewVersionNotificator:
                    return GlobalUI.bDisableAutoupdateApp;
            }

            return false;
        }

        public virtual bool CheckDevice()
        {
            return true;
        }

        /// <summary>
        /// Hook for appending meta providers to the caller's list; the base appends nothing and
        /// leaves the list unchanged.
        /// </summary>
        public virtual void AddCustomMetaProviders(List<MetaProvider> list)
        {
        }

        /// <summary>
        /// Subclasses append device IDs to forceEnabledList; the base adds none.
        /// </summary>
        public virtual void GetForcedDevices(List<BaseTypes.DeviceIDWT> forceEnabledList)
        {
        }

        /// <summary>
        /// The base hides no device; NormalVersion overrides this with a match against
        /// GlobalUI.NotSupportedDevices.
        /// </summary>
        public virtual bool IsHideThisDevice(BaseTypes.DeviceID devID)
        {
            return false;
        }

        public virtual void OnAfterEngineInit()
        {
        }

        /// <summary>
        /// A subclass returns true when it has picked the first panel after start itself, as
        /// GetUrlIptvCustom2 does by switching to the waiting panel; the base never does.
        /// </summary>
        public virtual bool IsCustomFirstPanelAfterStart()
        {
            return false;
        }

        public virtual bool OnCustomSplashTemp()
        {
            return false;
        }

        /// <summary>
        /// Switches the main activity's left panel to TvSources with no video panel and empty init
        /// params. Preset-provider subclasses fall back to this when their provider is not found.
        /// </summary>
        public virtual void OnShowTvSources()
        {
            CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(UI.ELeftPanelMode.TvSources, EVideoPanelMode.NoneExt, new UI.MenuPanelInitParams());
        }

        /// <summary>
        /// On the Window platform the result is the engine's extended name with a leading space, or
        /// an empty string when the about info or its name is null. On every other platform,
        /// including the Android default, it is " BETA". For example, an m_ExtName of "Pro" yields
        /// " Pro".
        /// </summary>
        public virtual string GetAppEdition()
        {
            if (GlobalUI.CpcPlatform == ECpcPlatform.Window)
            {
                var about = UIC.Engines.ProgEngine.EngineParamsCache.GetAboutEngineInfo();
                if (about == null)
                    return "";

                return about.m_ExtName == null ? "" : " " + about.m_ExtName;
            }
            else
                return " BETA";
        }

        public virtual string GetAdditionSplashInfo()
        {
            return "";
        }

        /// <summary>
        /// The base gives null, not an empty list, so callers must handle null.
        /// </summary>
        public virtual List<BaseTypes.DeviceIDWT> GetCustomDeviceListOrNull()
        {
            return null;
        }

        public virtual float GetDefaultMenuWidthCollection()
        {
            return -1;
        }

        public virtual string GetAppEditionDesription()
        {
            return null;
        }

        public virtual string GetEngineName()
        {
            return null;
        }

        /// <summary>
        /// The guide caption and URL error hint are localized through Loc with fixed keys.
        /// </summary>
        public virtual string GetGuideMenuCaption()
        {
            return Loc.GetString("Guide");
        }

        public virtual string GetUrlErrorHint()
        {
            return Loc.GetString("ErrorHint.Url");
        }

        /// <summary>
        /// Credits text comes from DefaultValuesBackApi, not from this class.
        /// </summary>
        public virtual string GetCredits()
        {
            return DefaultValuesBackApi._m.GetCredits();
        }

        public virtual bool IsForcedVisibleOfBackButton()
        {
            return false;
        }

        /// <summary>
        /// Receives the previous history item and the current panel modes; the base does nothing on
        /// back.
        /// </summary>
        public virtual void OnBackPressed(UI.MenuHistory.Item prev, UI.EVideoPanelMode currentVPM, UI.ELeftPanelMode menuPanelMode)
        {
        }

        /// <summary>
        /// Menu hooks: a subclass may fill the list and return true, while the base leaves the list
        /// untouched and returns false. The same holds for GetMainMenu and GetOptionsRoot.
        /// </summary>
        public virtual bool GetChannelContextMenu(List<MenuPanelItem> list, BaseTypes.Channel ch, UI.IUIMainApi api)
        {
            return false;
        }

        public virtual bool GetMainMenu(List<MenuPanelItem> list, UI.IUIMainApi api)
        {
            return false;
        }

        public virtual bool GetOptionsRoot(List<MenuPanelItem> list, UI.IUIMainApi api)
        {
            return false;
        }

        public virtual void CreateCustomMenu(List<MenuPanelItem> list, UI.EMenuMode mode)
        {
        }

        /// <summary>
        /// The caption falls back to the enum member's name, so a mode member named X gives "X".
        /// </summary>
        public virtual string GetCustomMenuCaption(UI.EMenuMode mode)
        {
            return mode.ToString();
        }

        /// <summary>
        /// Returns its argument unchanged, so no localization default is replaced in the base.
        /// </summary>
        public virtual string GetDefault_Localization(string s)
        {
            return s;
        }

        public virtual string GetDefault_TvSources()
        {
            return Loc.GetString("TV Sources");
        }

        /// <summary>
        /// Both update defaults return null rather than an empty string.
        /// </summary>
        public virtual string GetDefault_Update_HistoryUrlOrNull()
        {
            return null;
        }

        public virtual string GetDefault_Update_BaseNameOrNull()
        {
            return null;
        }

        /// <summary>
        /// The record path default is an empty string, unlike the null update defaults above.
        /// </summary>
        public virtual string GetDefault_RecordPath()
        {
            return "";
        }

        public virtual UIOptions.ELog GetDefault_LogMode()
        {
            return UIOptions.ELog.Disabled;
        }

        /// <summary>
        /// Only LeftKeyForBack is fixed to true. SelectNotAc3AudioIfPossible follows the engine's
        /// AC3 support and DefaultIs24HMode follows TimeFormat; every other listed member is false.
        /// The final return true is reached only for a value outside the listed members, such as a
        /// cast integer. Overrides should call base for options they leave alone, as
        /// GetUrlIptvCustom2 does.
        /// </summary>
        public virtual bool GetDefault_BoolValue(EBool v)
        {
            switch (v)
            {
                case EBool.LeftKeyForBack:
                    return true;

                case EBool.SavePictureFromPrev:
                    return false;

                case EBool.CustomTVSources:
                    return false;

                case EBool.SelectNotAc3AudioIfPossible:
                    // Inverted: non-AC3 audio is preferred only when AC3 is not possible for the
                    // engine.
                    return !CpcApi.Owner.IsAc3PossibleForProgEngine();

                case EBool.DefaultIs24HMode:
                    return TimeFormat.IsDefault24Mode();

                case EBool.DefaultCyclicMoving:
                    return false;

                case EBool.DefaultMediaPlayerForTsPlayback:
                    return false;

                case EBool.VolumeInCenter:
                    return false;

                case EBool.GuideIfFirstInContextMenu:
                    return false;

                case EBool.ForceUpdateAllOnStart:
                    return false;

                case EBool.ForceAllChannelsForFirstChannelOnStart:
                    return false;

                case EBool.PossibleDisableIptvUrlGenProvider:
                    return false;

                case EBool.HighVisibleColorScheme:
                    return false;

                case EBool.ChannelListOnFirstTap:
                    return false;

                case EBool.NoExitFromWaitingOfChannelListUpdatePage:
                    return false;

                case EBool.AlwaysToShowTime:
                    return false;

                case EBool.StartApplicationAfterBoot:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// GetUrlIptvCustom2 overrides this to MediaPlayer.
        /// </summary>
        public virtual Engines.EnginesSettings.EEngine GetDefault_Engine()
        {
            return Engines.EnginesSettings.EEngine.ProgDVBEngine;
        }

        public virtual InputTypeManager.ETextInputType GetDefault_RcKeyboardMode()
        {
            return InputTypeManager.ETextInputType.VirtualKeyboard;
        }

        public virtual UIOptions.EColorScheme GetDefault_ColorScheme()
        {
            return UIOptions.EColorScheme.Blue;
        }

        public virtual UIOptions.ELeftRightActions GetDefaukt_LeftRightActions()
        {
            return UIOptions.ELeftRightActions.List_Properties;
        }

        public virtual EAction GetDefault_LongPressOnTVAction()
        {
            return EAction.ContextMenu;
        }

        public virtual UIOptions.ESetLastChannelMode GetDefault_SetLastChannelMode()
        {
            return UIOptions.ESetLastChannelMode.SetLastChannel;
        }

        public virtual bool GetDefaukt_NextChannelByUpKey()
        {
            return true;
        }

        /// <summary>
        /// Timeshift is shown by default only when the display format is Tab.
        /// </summary>
        public virtual bool GetDefault_ShowTimeshiftForTV()
        {
            return UI.DisplayState.DisplayFormat == EDisplayFormat.Tab;
        }

        public virtual ELetterBox GetDefault_LetterBox()
        {
            return BaseTypes.ELetterBox.Unknow;
        }

        public virtual int GetDefault_FontSize()
        {
            return UI.DisplayState.DisplayFormat == EDisplayFormat.Tab ? 100 : 100;
        }

        public virtual int GetDefault_ChannelInfoAutoHideDelay()
        {
            return 5000;
        }

        public virtual int GetDefault_MenuAutoHideDelay()
        {
            return 8000;
        }

        /// <summary>
        /// Comes from EpgGridSettings' non-custom default, which subclasses may replace here.
        /// </summary>
        public virtual EpgGridSettings.EGuideMode GetDefault_EpgGridMode()
        {
            return EpgGridSettings.GetNotCustomDefaultGridMode();
        }

        public virtual Ratio GetForceRatio()
        {
            return Ratio.Unknow();
        }

        public virtual MyKeycode GetDefault_GuideKey()
        {
            return MyKeycode.Guide;
        }

        public virtual TimeSpan GetEmptyEpgArchiveItemsDuration()
        {
            return TimeSpan.FromMinutes(15);
        }

        public virtual bool GetDefault_StoreArchive2Weeks()
        {
            return false;
        }

        /// <summary>
        /// 2000 in the base; GetUrlIptvCustom2 raises it to 4000.
        /// </summary>
        public virtual int GetDefault_BufferingMS()
        {
            return 2000;
        }

        /// <summary>
        /// All four codec playback ways and the VOD way come from DefaultValuesBackApi, so they are
        /// not fixed in this class.
        /// </summary>
        public virtual PlaybackWay.EWay GetDefault_PlaybackWay_H264Low()
        {
            return DefaultValuesBackApi._m.GetDefault_PlaybackWay_H264Low();
        }

        public virtual PlaybackWay.EWay GetDefault_PlaybackWay_H264HiRes()
        {
            return DefaultValuesBackApi._m.GetDefault_PlaybackWay_H264HiRes();
        }

        public virtual PlaybackWay.EWay GetDefault_PlaybackWay_Mpeg2()
        {
            return DefaultValuesBackApi._m.GetDefault_PlaybackWay_Mpeg2();
        }

        public virtual PlaybackWay.EWay GetDefault_PlaybackWay_H265()
        {
            return DefaultValuesBackApi._m.GetDefault_PlaybackWay_H265();
        }

        public virtual Engines.EnginesSettings.EVodPlaybackWay GetDefault_PlaybackWay_VOD()
        {
            return DefaultValuesBackApi._m.GetDefault_PlaybackWay_VOD();
        }

        public virtual string GetFixedCodeForTvSourcesAndOptions()
        {
            return null;
        }

        /// <summary>
        /// Returns early when IsHide reports the notificator hidden; through the base IsHide this
        /// includes GlobalUI.bDisableAutoupdateApp. Because IsHide is virtual, a subclass's flag
        /// rules apply here too. Otherwise the popup is handed to DefaultValuesBackApi.
        /// </summary>
        public virtual void OnVersionFromSiteEvent(VersionParams vp)
        {
            if (IsHide(EHideFlags.NewVersionNotificator))
                return;

            DefaultValuesBackApi._m.PopupDialogs_PopupNewVersionNotificator2_Do(vp);
        }

        /// <summary>
        /// Result action attached to a provider's basic TV-source dialog by the preset and
        /// generated-URL customizations. On a true result it queues an update of that provider.
        /// </summary>
        protected class MyAfterTVSourceResultAction : DialogResultAction
        {
            /// <summary>
            /// Provider to update; set once in the constructor.
            /// </summary>
            Provider _Provider;

            public MyAfterTVSourceResultAction(Provider p)
                : base(null)
            {
                _Provider = p;
            }

            /// <summary>
            /// On true, builds request params with force mode All that ask for both the channel
            /// list and EPG. It passes them to the provider, then gives pp.Result to
            /// ExchangeHub.TaskManager. The base Action runs afterwards for either result.
            /// </summary>
            public override void Action(bool result)
            {
                if (result)
                {
                    UpdateProviderRequestParams pp = new UpdateProviderRequestParams(ExchangeHub.Task.EForceMode.All);
                    pp.bNeedChannelList = true;
                    pp.bNeedEpg = true;

                    // pp.Result is read only after this call, which receives the same params
                    // object.
                    _Provider.GetTaskListForProviderUpdate(pp);

                    ExchangeHub.TaskManager._m.AddTasks(pp.Result);
                }

                base.Action(result);
            }
        }
    }
}
