/*
 * Declares the shared vocabulary between playback engines and the UI: enumerations for player
 * kinds, playback modes, menu and panel modes, dialog IDs and panel commands, plus interfaces for
 * engines, video panels, surfaces, equalizers and view widgets. Every member is a declaration
 * only, so all behavior lives in the classes that implement these interfaces. The types are linked
 * by their signatures: IEnginePlusImpBase receives an IVideoPanelOfPlayer, which is handed
 * IMySurfaceEvents and IMyLayoutInterface objects, and IMyLayoutInterface stores and returns an
 * IMySurfaceEvents receiver. Several namespaces share this one file, and the using aliases let it
 * name BaseEngineCP and CPC types briefly.
 */
using System;
using System.Collections.Generic;
using CPC.Actions;
using CPC.Customization;
using CPC.Engines;
using CPC.Engines.ProgEngine;
using CPC.Helpers;
using CPC.UI;
using CpcApi = CPC.CpcApi;
using UIC.Engines.ProgEngine.UIPlayerForProgEngine;
using MySurfaceWrapper = BaseEngineCP.MySurfaceWrapper;
using CommonEqPreset = BaseEngineCP.CommonEqPreset;
using EngineScannerApi = BaseEngineCP.EngineScannerApi;

namespace UIC.Engines.ProgEngine.UIPlayerForProgEngine
{
    /// <summary>
    /// No member has an explicit value, so InEngine is 0 and is what an unassigned field of this
    /// type holds; reordering the members changes the number behind each name.
    /// </summary>
    public enum EUIPlayerType { InEngine, MediaPlayerPlus, Chromecast, ExternalPlayer, };   

    /// <summary>
    /// The single callback carries a connection status and a buffering integer together with a bool
    /// named sameThread.
    /// </summary>
    public interface IEnginePlusImpOwner
    {
        void EnginePlusImpOwner_SetState(bool sameThread, BaseEngine.ENetworkConnectionStatus state, int buffering);
    }
    /// <summary>
    /// GetUIPlayerType returns one EUIPlayerType value, which lets a caller tell implementations
    /// apart without type checks.
    /// </summary>
    public interface IEnginePlusImpBase
    {
        EUIPlayerType GetUIPlayerType();
        void Destroy();

        void BeforeSetChannel(int lastSetChannelID, BaseTypes.Channel ch);               
        /// <summary>
        /// The setChannelID argument is a plain int passed alongside the URL, and the parameter
        /// spelled froceStop is a bool flag.
        /// </summary>
        void PlayUrl(int setChannelID, string url, bool froceStop);        
        void SetSurface(MySurfaceWrapper surface);       
        void Engine_SetVolume(float volumeLog, float volumeLine);
        bool Engine_Pause();
        void Engine_StopBeforUseTimeShift();
        /// <summary>
        /// Because isPossibleNow is an out parameter, every implementation has to assign it on each
        /// return path, whatever equalizer object it returns.
        /// </summary>
        IEqualizerImplementation Engine_GetEqualizer(bool force, out bool isPossibleNow, IEqualizerImplementation engineApi);
        void SetBufferingStateIfNeed(bool buffering);

        void SetVideoPanelInterface(IVideoPanelOfPlayer ipi);

    }
}
namespace CPC.Engines
{
    /// <summary>
    /// Values follow declaration order, from None = 0 to NewMediaPlayer = 9, so None is also the
    /// default of an unassigned field.
    /// </summary>
    public enum EPlaybackEngineType
    {
        None, MeldaTraEngine, MediaPlayer, Chromecast, ChromecastPlus,
        ExternalPlayer, ExternalPlayerPlus, ExternalPlayerAfterBack, UiExoPlayer, NewMediaPlayer
    };
    /// <summary>
    /// None is declared last, with value 4, so an unassigned field of this type holds TVChannel,
    /// not None; a test for None will not catch an unset value.
    /// </summary>
    public enum EPlaybackMode { TVChannel, RadioChannel, TvFile, RadioFile, None };
    public interface BaseXtvEngine
    {
        /// <summary>
        /// Failure is reported twice: through the bool result and through err, which is passed by
        /// ref so the implementation can overwrite the caller's string.
        /// </summary>
        bool Engine_Init(ref string err);
        void Engine_Stop();

        void Engine_OnResume();
        void Engine_OnSuspend(bool isStillWorkingInBackground);
        bool Engine_SetChannel(BaseTypes.Channel ch, BaseEngine.ProviderParams pp, BaseTypes.EChannelPlaybackModeTag forcePlaybackWay);
        /// <summary>
        /// channelForUpdate is passed by ref, so an implementation may replace the caller's Channel
        /// reference, not only change the object it points to.
        /// </summary>
        bool Engine_PlaybackFile(string fname, bool isTest, ref BaseTypes.Channel channelForUpdate);

        BaseXtvGraph Engine_GetCurrentGraph();
        bool Engine_IsSubtitlesPossible();
        bool Engine_IsAudioSwitchPossible();
        bool Engine_IsEqualizerPossible();
        EngineScannerApi Engine_GetScannerAPI();
        BaseEngine.TeletextApi Engine_GetTeletextAPI();
        List<BaseEngine.DeviceInfo.DeviceInfo> Engine_GetNotNetDevices(bool onlyStarted);
        bool Engine_StartDevices(List<BaseEngine.DeviceInfo.DevDllNameID> list);

        void Engine_ApplySettings();
        void Engine_ApplyPreferredLngAndAudioDelay();
    }
    /// <summary>
    /// MyLayout2 takes the four edges in left, top, right, bottom order plus a float zoom.
    /// SetMySurfaceEventsReceiver and GetMySurfaceEventsReceiver form a store-and-read pair for one
    /// receiver.
    /// </summary>
    public interface IMyLayoutInterface
    {
        void MyLayout2(int l, int t, int r, int b, float zoom, bool focrceUpdate);
        void SetMySurfaceEventsReceiver(IMySurfaceEvents receiver);
        IMySurfaceEvents GetMySurfaceEventsReceiver();
        void BeforeDestroy();
        bool IsOpenGLSurface();
        MySurfaceWrapper ResendOfSurface();
    }
    /// <summary>
    /// Init, Changed and Destroy follow a surface through its life. Changed passes an Android pixel
    /// format code together with the new width and height.
    /// </summary>
    public interface IMySurfaceEvents
    {
        void ISourceEvents_Init(MySurfaceWrapper s);
        void ISourceEvents_Changed(MySurfaceWrapper s, int androidPixelFormat, int width, int height);
        void ISourceEvents_Destroy();
        bool ISourceEvents_IsRecreateSurfaceEveryTime();
        void ISourceEvents_PossibleFirstFrame();
    }
    /// <summary>
    /// Stop is 0 and Backgound is 1.
    /// </summary>
    public enum EStopMode { Stop, Backgound };
    /// <summary>
    /// Values run from None = 0 through H265 = 4 in declaration order.
    /// </summary>
    public enum EChannelCodecClass { None, Mpeg2, H264_Low, H264_1080, H265};

    /// <summary>
    /// The methods pair up: OnPlayerEngineConnect with OnPlayerEngineDisconnect, and
    /// OnPlayerEngineConnect_AddView with OnPlayerEngineDisconnect_RemoveView. The view is typed as
    /// object, so a caller passes the same instance to both halves of the second pair.
    /// </summary>
    public interface IVideoPanelOfPlayer
    {
        void IVideoPanelOfPlayer_OnVideoSize(int w, int h, BaseTypes.Ratio ratio, bool notPossibleDoubleResize);
        void IVideoPanelOfPlayer_OnPlayerEngineConnect(IMySurfaceEvents receiver);
        void IVideoPanelOfPlayer_OnPlayerEngineDisconnect();
        void IVideoPanelOfPlayer_RequestRecreateOfSurface();
        MySurfaceWrapper IVideoPanelOfPlayer_RequestResendOfSurface();
        void IVideoPanelOfPlayer_AsyncThread_InitPlayer();
        void IVideoPanelOfPlayer_OnPlayerEngineConnect_AddView(object formsView, IMyLayoutInterface api);
        void IVideoPanelOfPlayer_OnPlayerEngineDisconnect_RemoveView(object formsView);
    }

    public interface IVideoWindow
    {
        /// <summary>
        /// Zoom is an int percentage, read back through IVideoWindow_GetZoom.
        /// </summary>
        void IVideoWindow_SetZoom(int percent);
        int IVideoWindow_GetZoom();
        void IVideoWindow_SetRatioManual(BaseTypes.Ratio ratio);
        void IVideoWindow_LetterBox(BaseTypes.ELetterBox lb);
        BaseTypes.Ratio IVideoWindow_GetRatio();
        void IVideoWindow_OnSetChannel(BaseTypes.Channel ch);
    }

    /// <summary>
    /// Preset IDs and band values use short and band frequencies use int. The current preset ID
    /// comes back through out parameters of GetPressets and GetCurrentPreset, and GetBandsValues
    /// returns the value limits through out minValue and Maxvalue.
    /// </summary>
    public interface IEqualizerImplementation
    {
        List<CommonEqPreset> GetPressets(out short currentID);
        void SetPreset(short id);
        string GetCurrentPreset(out short id, string userCaption);
        List<int> GetBandsFreq();
        List<short> GetBandsValues(out short minValue, out short Maxvalue);
        void SetBand(short index, short value);
        bool IsEnabled();
        bool IsEqualizerNone();
        bool IsAgcPossible();
        bool AgcIsEnabled();
        void AgcEnable(bool en);
        bool IsSpectrumPossible();
    }
}

namespace CPC.Engines.ProgEngine
{
    /// <summary>
    /// Audio capabilities use bits 0 through 4 and video bits 8 through 10, and members combine
    /// with |; for example ECP_AUDIO_AAC | ECP_VIDEO_H264 = 0x2 | 0x200 = 0x202.
    /// </summary>
    [Flags]
    public enum ECodecPossible
    {
        /// <summary>
        /// 0xFFFFFFF sets bits 0 through 27, so it contains every ECP_ codec bit and
        /// HasFlag(ECP_VIDEO_H265) on it is true. A bit test alone cannot tell it from a value that
        /// has every codec, but an equality check can.
        /// </summary>
        NotInited = 0xFFFFFFF,
        /// <summary>
        /// 0x10000000 is bit 28, which lies outside NotInited and all codec bits, so it overlaps
        /// none of them.
        /// </summary>
        ECP_NONE = 0x10000000,

        ECP_AUDIO_MPG = (1 << 0),
        ECP_AUDIO_AAC = (1 << 1),
        ECP_AUDIO_AC3 = (1 << 2),
        ECP_AUDIO_EAC3 = (1 << 3),

        ECP_AUDIO_AC3_SPDIF = (1 << 4),

        ECP_VIDEO_MPEG2 = (1 << 8),
        ECP_VIDEO_H264 = (1 << 9),
        ECP_VIDEO_H265 = (1 << 10),
    };

}

namespace CPC.Customization
{
    /// <summary>
    /// Android is 0 and therefore the default platform value.
    /// </summary>
    public enum ECpcPlatform {  Android, Window, iOS };
    public enum EGarroDorCustomMode { GalnoTor}
}
namespace CPC.Helpers
{
    /// <summary>
    /// None is 0 and therefore the default.
    /// </summary>
    public enum ELockOrientation { None, Portrait, Landscape};
}
namespace CPC.UI
{
    /// <summary>
    /// Normal is 0 and therefore the default back type.
    /// </summary>
    public enum EBackType { Normal, NotExit, UpToNextMenuLevel, NormalAndNoCloseMessageBox };

    /// <summary>
    /// None is 0 and therefore the default. Members are numbered by position, so inserting one
    /// shifts the value of every later member.
    /// </summary>
    public enum EMenuMode
    {
        None,
        MainMenu,
        ChannelContext,
        ChannelContext_Edit,
        ChannelContext_Playback,
        ChannelListContext,
        ChannelFolderContext,
        HistoryContext,
        ChannelSubStreams,
        ChannelSubtitles,
        EpgLanguage,
        Video2,
        Audio,
        AudioStreams,
        Ratio,
        LetterBox,
        ChannelList_RatioForAll,
        ChannelList_SortBy,
        ChannelList_GroupBy,
        ChannelList_Numbers,
        ChannelList_LogoStyle,
        ChannelLongPressMenu,
        EpgToolsMenu_List,
        EpgToolsMenu_Grid,
        OptionsRoot,
        EpgGridZoom,
        EpgGridStyle,
        CustomSubMenu1,
        CustomSubMenu2,
        CustomSubMenu3,
        MultiFavoritesList,
        MultiFavoritesRenameList,
        WinGraphCodecList,
        PluginsLevel1,
        PluginsLevel2,
        PluginsLevel3,
        TeletextLanguages,
    };

    /// <summary>
    /// Unknow is 0 and therefore the default, distinct from None at 1 and NoneButHiding at 2.
    /// </summary>
    public enum ELeftPanelMode
    {
        Unknow,
        None,
        NoneButHiding,
        ChannelList_TvRadio,
        ChannelList_EPG,
        ChannelList_History,
        ChannelList_Undelete,
        Options_UI,
        Options_ChannelList,
        Options_Controls,
        Options_Controls_Bind,
        Options_Audio,
        Options_Video,
        Options_Debug,
        Options_Player,
        Options_Codecs,
        Options_Timeshift,
        Options_Record,
        Options_Debug_MediaCodecs,
        TvSources,
        Menu,
        IPTV_Properties,
        IPTV_GenUrl,
        IPTV_PelroFen,
        XtreamCustom,
        DVB_OverIP,
        M3U_Template,
        OTTProperties,
        LnbProperties,
        DVBTunerProperties,
        InternetTVProperties,
        ProgMediaClientProperties,
        UpdatingStatus,
        AboutMe,
        AppRegistration,
        AboutMe_Credits,
        ExportImport,
        ParentControlOptions,
        DebugInfo2,
        ChannelSearching,
        BlindSearchParams,
        Sat2IpProperties,
        SchedulerCommandsMenu,
        ChannelsRelationsCommandMenu,
        GlobalGuideLinks,
        WaitingUpdateOfList,
        WaitingSavingData,
        TeletextMenu,
        VOD,
        VODInfo,
        TricolorReceiverProperties
    };

    /// <summary>
    /// Unknow is 0 and therefore the default, while NoneNone is 1 and NoneExt is 2.
    /// </summary>
    public enum EVideoPanelMode
    {
        Unknow,
        NoneNone,
        NoneExt,
        EPG_GridNormal,
        EPG_GridTV,
        EPG_List,
        ChannelsRelations,
        Scheduler,
        Teletext,
        Video2,
        RadioOnRight,
        RadioOnTop2,
        NoChange,
        FullscreenSwitch,
        EPG2,
        EPG_ListRight,
        EpgNow,
        MinFavList
    };


    /// <summary>
    /// None is 0 and therefore the default command.
    /// </summary>
    public enum EMenuPanelCommands
    {
        None,
        BackFocusToMenuPanel,
        Resize,
        FocusToLastItem,
        FocusToFirstItem,
        OpenFirstItem,
        OpenStrictByMaskOrFirstItem,
        NoTasks,
        AnyTasks,
        FavoritesSwitch,
        RefreshChannelList,
        UpdateListEditMode,
        Teletext_InitMenuAfterVideoPanel,
        Teletext_UpdateSubPages,
        Teletext_UpdateCodepageButton
    };

    /// <summary>
    /// Unknow is 0, so an unassigned button value is Unknow rather than OK or Cancel.
    /// </summary>
    public enum EMenuPanelDialogButton { Unknow,OK,Cancel,Custom,SecondCustom};

    /// <summary>
    /// Phone is 0 and therefore the default display format.
    /// </summary>
    public enum EDisplayFormat { Phone, Tab, TV, Edid50HzPal};
    
    public interface IUIMainApi
    {
        void IUIMainApi_SetMenuCaption(string s);
        /// <summary>
        /// One call sets the left panel mode and the video panel mode together, with
        /// MenuPanelInitParams as a third argument.
        /// </summary>
        void IUIMainApi_SwitchMode(ELeftPanelMode panelmode,EVideoPanelMode vmode,MenuPanelInitParams imps);
        void IUIMainApi_ClearDialogHistory();
        ELeftPanelMode IUIMainApi_GetMenuMode();
        EMenuMode IUIMainApi_GetMenuSubMode();
        void IUIMainApi_DoSearch();
        bool IUIMainApi_IsSearchMode();
        /// <summary>
        /// The default isHardwareButton = false is taken from this declaration when the method is
        /// called through IUIMainApi, and C# compiles it into each call site, so changing it
        /// affects only callers built afterwards.
        /// </summary>
        void IUIMainApi_Back(EBackType bt, EMenuPanelDialogButton btn,bool isHardwareButton=false);
        void IUIMainApi_DoContextMenu();
        int IUIMainApi_GetEpgChListPanelWidth();
        int IUIMainApi_GetChListPanelWidth();
        void IUIMainApi_ApplyMenuPanelResult(MenuPanelResult mr);
        void IUIMainApi_UpdateMenuPanelView();
        string IUIMainApi_GetDefaultVideoPanelCaption();
        EVideoPanelMode IUIMainApi_VideoPanel_GetMode();
        /// <summary>
        /// The menu panel command returns a bool, while the video panel command at the next member
        /// returns nothing.
        /// </summary>
        bool IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands cmd);
        void IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands cmd);

        void IUIMainApi_ApplyNewScale();
        void IUIMainApi_AnyEventForNotSleep();        
    }

    /// <summary>
    /// Now is 0 and therefore the default command.
    /// </summary>
    public enum EVideoPanelsCommands
    {
        Now,
        SearchMode,DisableSearchMode,
        Equalizer,
        UpdateEpgAfterSetLanguage,
        Relation_StrictAutoSet,
        Relation_NotStrictAutoSet,
        Relation_OffsetForAll,
        Relation_Reset,
        Relation_RalatioMode,
        Relation_TimeOffset,
        Epg_UpdateZoom,
        Epg_UpdateDescription,
        Teletext_Home,
    }

}
namespace UIC.UIElemetModels
{
    public interface IBindKeyItemModelOwner
    {
        /// <summary>
        /// Receives the action, the key code and a string together, so an implementation gets all
        /// three in one call.
        /// </summary>
        void ClearForConflicts(BaseAction ac, MyKeycode key, string rc);
    }
    public interface IBindKeyItemView
    {
        void SetCaption(string s);
        void SetValue(int index, string s);
    }
    /// <summary>
    /// Only TextBoxWidth has an explicit value, 0, and the rest count up by one, so Screen08 is 7.
    /// </summary>
    public enum ESetMinWidthIDParam { TextBoxWidth= 0, TextBoxLongWidth,TextBoxShortWidth,TextBoxWidthPlusPswImage2,TextBoxWidthMinusPswImage,TextBox2NumberWidthPlus2MenuCaptionButtonWidth,TextBoxWidthMinus2MenuCaptionButtonWidth,Screen08 };
    public interface ILabelView
    {
        void SetText(string s);
        void SetVisible(bool v);
        bool IsVisible();
        object GetView();
        void SetErrorColor(bool er);
        /// <summary>
        /// Takes a System.Action, so a handler cannot receive arguments from the label.
        /// </summary>
        void AddtOnClick(Action ev);
    }
    public interface ITextBoxBaseView
    {
        void SetCaption(string s);
        void SetValue(string s);
        string GetValue();
        void SetTooltip(string s);
        void SetEnabled(bool en);
        void SetVisible(bool en);
        void SetMinWidthID(ESetMinWidthIDParam param);
        void ITextBox_EnableChangedEvent();
        /// <summary>
        /// SimpleHandler resolves through the CpcApi alias declared at the top of the file.
        /// </summary>
        void ITextBox_SetDoneAndNextEventFromKeybaord(CpcApi.SimpleHandler ev);
        void ITextBox_RequestFocusOnEditor();
        void ComboBox_CreatePropertiesButton(CpcApi.SimpleHandler ev);
    }
    /// <summary>
    /// Exposes the same list twice: as a raw object through GetViewObject and typed through
    /// GetChannelListView.
    /// </summary>
    public interface IChannelListViewBeforeCreate
    {
        System.Object GetViewObject();
        IChannelListView GetChannelListView();
    }
    public interface IChannelListView
    {

        void AfterCreate();
        bool IsNeedAdditionRefreshAfterCreateList();
        int GetSpanCountOrOne();
        void ScrollToPosition(int index,bool smooth);
        int GetPageUpDownCount();
        bool FocusSearch(bool toLeft);
        void RefreshGuideTimer();
        void RequestFocus();
        void EnableEditMode(bool en);
        void EnableFocusable(bool v);
        void MyNotifyItemChanged(int index);
        /// <summary>
        /// Takes the index to focus after the refresh, so an implementation gets the new focus
        /// together with the data change.
        /// </summary>
        void MyNotifyDataSetChanged(int newFocused);
        /// <summary>
        /// Takes both the old and new index of one moved item.
        /// </summary>
        void MyNotifyItemMoved(int fromPosition, int toPosition);
        void MyNotifyItemRemoved(int index);
        void ScrollTo(int index);
        int GetFocusedIndex();
        void SetFocusedIndexValue(int index, bool withUpdate);
        void OnDestory2();
        void UpdateChannelLogo(BaseTypes.ChannelID id);
        /// <summary>
        /// Sets the selected index, the focus state, the logo and description flags, the logo style
        /// and the progress flag in one call.
        /// </summary>
        void SetNodes(int selected, bool focusable, bool isLogoPresent, bool isDescrPressent, CPC.UIOptions.EChListStyleForLogos logoStyle, bool progressNeed);
        void SetSpecialItemMark(int index);
        void UpdateListEditMode();

    }
    public interface IChannelListModelOwner
    {
        BaseListKeyImp GetBaseListKeyImp();
        void OnClick(int position);
        void OnLongClick(int position);
    }

    /// <summary>
    /// The parent is returned as object, so callers cast it to whatever type they expect.
    /// </summary>
    public interface IGroup
    {
        System.Object IGroup_GetParent();
        int GetChildCount();
    }
    public interface IMyGroupView
    {
        IGroup IMyGroupView_GetGroup();
        void IMyGroupView_RemoveAll();
    }
    public interface IOptionsUrlPanelView
    {
        void IOptionsUrlPanelView_SetValue(string s);
        string IOptionsUrlPanelView_GetValue();
        void IOptionsUrlPanelView_SetCaption(string s);
        void IOptionsUrlPanelView_SetDescription(string s);
        void IOptionsUrlPanelView_SetEnabled(bool en);
        void IOptionsUrlPanelView_DoEnterText();
        void IOptionsUrlPanelView_SetMinWidthID(ESetMinWidthIDParam param);
    }
    public interface IMenuItemPanelView
    {
        void SetVisible(bool en);
        bool IsVisible();
    }
    public interface IDivLineView
    {
        void IDivLineView_SetVisible(bool v);
    }

    public interface IOptionsProgressBarView
    {
        void SetValue(int v);
        void SetVisible(bool v);
        void SetMax(int v);
    }
    
    public interface IOptionsButtonView
    {
        void IOptionsButtonView_SetCaption(string c);
        void IOptionsButtonView_SetTooltip(string tt);
        void IOptionsButtonView_SetVisible(bool v);
        void IOptionsButtonView_SetTooltipVisible(bool v);
    }
}
namespace UIC.UIElemetModels.NumberUpDownPanel
{
    public interface INumberUpDownPanelView
    {
        void SetCaption(string s);
        void SetToolTip(string s);
        void SetValue(int v);
        int GetValue();
        void SetVisible(bool v);
        void SetEnabled(bool en);
        void SetMinWidthID(ESetMinWidthIDParam param);
        void RequestFocus();
    }
}
namespace UIC.TVSources
{
    public interface ITvSourcesMenuPanelItemView
    {
        void ITvSourcesMenuPanelItemView_SetCaption(string s);
        void ITvSourcesMenuPanelItemView_SetDesription(string s);
        void ITvSourcesMenuPanelItemView_SetChecked(bool v);
        bool ITvSourcesMenuPanelItemView_GetChecked();
        void ITvSourcesMenuPanelItemView_SetTextColor(bool isError);
    }
}
namespace UIC.UIElemetModels.DateTimePicker
{
    public interface IDateTimePickerView
    {
        void SetCaption(string s);
        void SetValue(string s);
        string GetValue();
        void SetTooltip(string s);
        void SetEnabled(bool en);
        void SetVisible(bool en);
        void SetMinWidthID(ESetMinWidthIDParam param);
        void Leave();
    }
    /// <summary>
    /// Hours is 0, Minuts 1 and Seconds 2.
    /// </summary>
    public enum EMyNumberPickerType { Hours, Minuts, Seconds}
    
    public interface IMyNumberPicker
    {
        void IMyNumberPicker_SetValue(string s);
        void IMyNumberPicker_HideKeyboardRequestFocus();
    }
}
namespace UIC.UIElemetModels.Folder
{
    public interface IFolderView
    {
        void SetCaption(string s);
        void SetTooltip(string s);
        void SetValue(string s);
        string GetValue();
        void SetEnabled(bool en);
    }
}

namespace UIC.UIElemetModels.CheckBox
{
    public interface ICheckPanelView
    {
        void ICheckPanelView_SetText(String caption);
        void ICheckPanelView_SetValue(bool v);
        void ICheckPanelView_Enable(bool v);
        bool ICheckPanelView_GetValue();
        void ICheckPanelView_SetToolTip(string s);
        void ICheckPanelView_SetVisible(bool v);
        void ICheckPanelView_RequestFocus();

    }
}

namespace UIC.UIElemetModels.Scanner
{
    public interface IScanerRightLabelView
    {
        void SetValueText(string s);
        void SetVisible(bool v);
    }
    public interface IScanerStateView
    {
        void SetValue(int step);
    }

    public interface IScanerSignalLevelView
    {
        void SetValueText(string s);
        void SetVisible(bool v);
        /// <summary>
        /// Takes the level, a second int named lockedOrMinus and a visibility flag in one call,
        /// alongside the separate SetVisible.
        /// </summary>
        void SetValue(int value,int lockedOrMinus,bool visble);
    }
    public interface IScannerLayoutView
    {
        /// <summary>
        /// Each call returns an IGroup, whose parent is an object and whose child count is an int.
        /// </summary>
        IGroup IScannerLayoutView_GetLeftPanelGroup();
        IGroup IScannerLayoutView_GetRightPanelGroup();
        void IScannerLayoutView_SetLeftVisible(bool v);
        System.Object GetViewObjectForListMode();
    }
}
namespace UIC.OSD
{
    public interface ITimeShiftTrackBarView
    {
        void InvalidateFromModel();
    }
    public interface IOSDPanelOwner
    {
        void IOSDPanelOwner_Close();
    }
}

namespace UIC.UIManager
{
    public interface IAppMainWindow
    {
        void IAppMainWindow_SetAppCaption(BaseTypes.Channel ch,string fname);
        bool IAppMainWindow_IsFullscreenMode();
        void IAppMainWindow_SetFullscreenMode(bool en);
        void IAppMainWindow_DoMimization();
        bool IAppMainWindow_IsPressent();
        void IAppMainWindow_DragMove();
        void IAppMainWindow_SetTopmost(bool en);
    }
}


namespace UIC.PopupDialogs
{
    /// <summary>
    /// ChannelProperties is 0 and therefore the default dialog ID. Values follow declaration order,
    /// so inserting a member renumbers every later one.
    /// </summary>
    public enum EUIElementsDialogID
    {
        ChannelProperties,
        DownloadInstaller,
        VersionNotification,
        OpenURL,
        Rename,
        ParentControl,
        AskPassword,
        LearnKey,
        ScheduelrTask,
        MessageBox,
        SleepTimer,
        PurchasesDlg,
        DoReminder
    }
    public interface IPopupPopupUIElemetsContextOwner
    {
        void IPopupPopupUIElemetsContextOwner_Close();
    }
}
namespace UIC.Teletext
{
    public interface ITeletextRenderView
    {
        /// <summary>
        /// The renderer type comes from the ProgDvbCommon namespace, which this file names in full
        /// without a using directive.
        /// </summary>
        ProgDvbCommon.TeletextRenderBase ITeletextRenderView_GetRenderer();
        void ITeletextRenderView_Invalidate();
        bool IsFirstRendered();
    }
}
