/*
 * Defines the contract between the UI side and the native playback engine, plus the data passed
 * across it. IEnginePlatformApi is the command surface, and its static g_EnginePlatformApi field
 * holds the implementation in use. Platforms must implement the abstract members, while the
 * virtual ones already answer "not supported" with false, null, zero or a no-op. GraphPlaybackInfo
 * caches the current graph's state by polling a reader delegate, and GraphStatus is a lock-guarded
 * base for one graph's connection state that maps network errors to hints and broadcasts changes
 * through a static event. EngineScannerApi is a typed scanner contract with a scan-completion
 * event.
 */
using System.Collections.Generic;

using BaseEngine;
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;

namespace BaseEngineCP
{
    public abstract class IEnginePlatformApi
    {
        #region public abstract methods

        public abstract bool IsPossible();

        public abstract void EnAPI_EnableLog(string logPath, int loglevel);                             // call only from engine, on "further" thread because it locks engine main thread.
        public abstract bool EnAPI_Preinit(bool bNoGraphMode, string configPath, bool bRestartApplication, bool bEnableCrashReport, bool bServiceMode, int customMode, string customParams); // call from gui. engine not started yet.

        public abstract bool EnAPI_Start();                                                             // call from engine, thread on startup engine
        public abstract bool EnAPI_UnregistrationBackApi();                                             // call from engine, thread on startup engine after send Stop command

        public abstract void EnAPI_UiCommandResult(int cmd, string s);
        public abstract string GetAboutEngineInfo();
        public abstract void EnAPI_Stop();

        public abstract void EnAPI_Engine_OnAppState(EApplicationState state);
        public abstract void EnAPI_UIThreadCall(int param);

        public abstract void EnAPI_Graph_SetSurfaceOrParentWnd(GraphID id, MySurfaceWrapper v, string debugStr);
        public abstract void EnAPI_Graph_Video_MoveWindow(GraphID id, int x, int y, int w, int h, bool needToForeground);

        /// <summary>
        /// Channel, provider and extra fields arrive as strings, and the call returns the GraphID
        /// in use; because isChannelChanged is an out parameter, every implementation must assign
        /// it on every return path.
        /// </summary>
        public abstract GraphID EnAPI_SetChannel(GraphID graphID, string chParams, string provParams, string extFields, long utcStartTime, ESetChildChannelMode setmode, int forcePlaybackMode, int IDOfSetChannelOperation, out bool isChannelChanged);
        public abstract bool EnAPI_PlaybackFile(string fname, bool isTest);

        /// <summary>
        /// The transponder description, provider parameters and EPG channel are passed as strings,
        /// and the result is a TimeSpan rather than a success flag.
        /// </summary>
        public abstract System.TimeSpan EnAPI_SetTransponder(string trInfo, string provParams, string EpgChannel);

        public abstract bool EnAPI_SetSubtitles(bool en, int pid, bool isTeletext);
        public abstract bool EnAPI_SetAudioPid(GraphID graphID, int type, int pid);
        public abstract string EnAPI_Graph_GetChannel(GraphID graphID);
        public abstract string EnAPI_Graph_GetSubChannels(int graphID);

        public abstract void EnAPI_StopChannel(GraphID graphID);
        public abstract bool EnAPI_Graph_Pause(GraphID graphID);
        public abstract bool EnAPI_Graph_IsPaused(GraphID graphID);
        public abstract string EnAPI_Graph_CreateScreenShot(GraphID graphID, string fname);
        public abstract string EnAPI_GetMemoryReport();
        /// <summary>
        /// Returns one state string, and through the ref parameter can also replace the caller's
        /// criticalMessage, so the caller gets two strings from a single call.
        /// </summary>
        public abstract string EnAPI_ThGetAllState(ref string criticalMessage);
        /// <summary>
        /// Selects which piece of state EnAPI_ThGetState returns; that method takes a raw uint as
        /// its first argument rather than a GraphID.
        /// </summary>
        public enum EStateMode
        {
            CriticalMessage,
            MediaParamsShort,
            MediaParamsLong,
            Timeshift,
            TunerStateForGraph,
            TunerStateForDevice,
            PlaybackFileName,
            MediaChannelStatus,
            BuffersInfo,
            IsSyncRecording,
            InpurtTraffic,
            UtcStartTime,
        }
        public abstract string EnAPI_ThGetState(uint graphOfDevID, EStateMode sm);

        public abstract bool EnAPI_Graph_ChangePosition(GraphID graphID, int deltaSeconds, int generation);

        public abstract void EnAPI_MediaPlayerPlusPlayState(int bufferingOrMinusForPlay);

        public abstract string EnAPI_Record_ThStart(GraphID graphID, string filename, bool isManual, int durationSecondsOrMinus, int finishAction);
        public abstract void EnAPI_Record_ThStop(GraphID graphID, int recordID);
        public abstract string EnAPI_Record_GetPossibility(GraphID graphID);
        public abstract string EnAPI_Record_GetState(GraphID graphID, int recordID);
        /// <summary>
        /// Unlike the other recording calls, this one addresses a recording by RecordProcessID, not
        /// by GraphID plus an int record ID.
        /// </summary>
        public abstract bool EnAPI_Record_SetClipParameters(RecordProcessID id, string fname, System.DateTime endTime, int finishaction);

        /// <summary>
        /// EnAPI_Graph_SetObject and EnAPI_Graph_GetObject move every kind of value through a
        /// single System.IntPtr, so callers cast to and from it according to the EObjectType they
        /// pass.
        /// </summary>
        public enum EObjectType
        {
            AnyRecordID, // uint - recorder id
            ManualRecordID, // uint - recorder id
            Tag,
            IsVideoWindowPresentTmp,
            DeviceID,
        }
        public abstract void EnAPI_Graph_SetObject(GraphID graphid, EObjectType objectType, System.IntPtr v);
        public abstract System.IntPtr EnAPI_Graph_GetObject(GraphID graphid, EObjectType objectType);

        public abstract string EnAPI_Devices_GetList(EModuleListType typeofList);
        public abstract bool EnAPI_Devices_StartDevices(string devices);
        /// <summary>
        /// The device dialog, info, DiSEqC and PAT-scan members below default to false or null, so
        /// a platform without these features needs no override and callers must handle those
        /// answers.
        /// </summary>
        public virtual bool EnAPI_Devices_ShowDialog(System.IntPtr wndOr0, DeviceID devID) { return false; }
        public virtual string EnAPI_Devices_GetMisInfo(DeviceID devID) { return null; }
        public abstract int EnApi_Device_StaticCheckAttributes(DeviceID dev, BaseEngine.DeviceInfo.EAttributes attr);
        public virtual bool EnApi_Device_Diseq_DoCommand(DeviceID devid, EDiseq12PositionerCmd cmd, int param) { return false;}
        /// <summary>
        /// The dictionary of ints is supplied by the caller; the default body leaves it untouched
        /// and returns false.
        /// </summary>
        public virtual bool EnApi_Device_PlaytimeParser_PatParserScanNewChannels(DeviceID devid, Dictionary<int, int> list) { return false; }

        public abstract void EnAPI_SetVolume_loc(int v);

        public abstract string EnAPI_ThMediaProperties(GraphID graphID);

        public abstract void EnAPI_AP_SetSettings(bool enabled, bool equalizerEnabled, int agcPeriudMS, bool agcFirstPeriud);
		/// <summary>
		/// Takes a master level plus exactly ten band values, b0 through b9, in one call.
		/// </summary>
		public abstract bool EnAPI_AP_Equalizer_SetBands(int master, int b0, int b1, int b2, int b3, int b4, int b5, int b6, int b7, int b8, int b9);
		public enum EAPState
        {
            None,
            PresentButWaitChannel,
            Present,
        }
        public abstract EAPState EnAPI_AP_IsPressent();
        public abstract bool EnAPI_AP_Specter_Enable(bool en);
        public abstract string EnAPI_AP_Specter_GetValues(int count, int max);
        public abstract bool EnAPI_SetSettings(string rec, string av, string dvb, string ts, string other, string lng);
        public abstract void EnAPI_SetCodecs(int posibility, string codecs, bool bRemuxForOpenMAX, bool bSavePictureFromPreviousChannel);
        public abstract string EnAPI_EnumCodecs(string type);
        public abstract bool EnAPI_ShowCodecProperties(System.IntPtr wndHandleOrNull, bool graph, string caption, string id);
        /// <summary>
        /// The member values are 0, 1, 2 and 4, single bits, so several capabilities can be
        /// combined in one value; for example Amcodec with FFmpegH265 gives 1 | 4 = 5, and None (0)
        /// means no bit is set.
        /// </summary>
        public enum EEngineCodecsCaps
        {
            None = 0,
            Amcodec = 1,    // defined in "platforms/android/libplayer/codec_info.h" - file of external project "amcodec".
            FFmpegAC3 = 2, // thi caps is error, for compatibility reason.
            FFmpegH265 = 4,
        }
        public abstract EEngineCodecsCaps EnAPI_GetEngineCodecsCaps();
        /// <summary>
        /// Unlike the other defaults, which report "not supported", this one returns VRC_Supported
        /// for any renderIDor0, so a platform that does not override it reports every renderer as
        /// supported.
        /// </summary>
        public virtual BaseEngine.EVideoRenderCaps EnAPI_Video_GetRenderSupportedCaps(string renderIDor0) { return BaseEngine.EVideoRenderCaps.VRC_Supported; }

        public abstract bool EnAPI_Graph_Select(GraphID graphID);
        public abstract bool EnAPI_Graph_Close(GraphID graphID);
        public abstract string EnAPI_GraphsGetList();
        /// <summary>
        /// Each member has an explicit number, so reordering or inserting members does not change
        /// the int values passed to EnAPI_Video_SetParam and EnAPI_Video_GetParam.
        /// </summary>
        public enum EVideoParamID
        {
            Zoom = 1,
            Ratio = 2,
            LetterBox = 3,
            Format3D = 4,
            Brightness = 5,
            Contrast = 6,
            Saturation = 7,
            Hue = 8,
            Parallax = 9,
            ParentControlDialogMode = 10,
            MultiChannelRendering = 11,
        }
        /// <summary>
        /// By default setting a video parameter does nothing and reading one returns 0, whatever
        /// the graph or parameter.
        /// </summary>
        public virtual void EnAPI_Video_SetParam(GraphID graphid, EVideoParamID paramID, int value) { }
        public virtual int EnAPI_Video_GetParam(GraphID graphid, EVideoParamID paramID) { return 0; }

        /// <summary>
        /// The EnAPI_Scanner_* members take and return strings, while EngineScannerApi below takes
        /// typed ProviderParams, TransponderInfo and Channel objects.
        /// </summary>
        public abstract bool EnAPI_Scanner_Create(string providerParams, bool blindSearchMode);
        public abstract void EnAPI_Scanner_Destroy();
        public abstract bool EnAPI_Scanner_ScanTransponder(TransponderInfo tr);
        public abstract string EnAPI_Scanner_GetChannels(int fromIndex);
        public abstract string EnAPI_Scanner_GetDeliverySystemInfo();
        public abstract bool EnAPI_Scanner_DoAbort();
        public abstract string EnAPI_Scanner_UpdateChannel(string oldChannel);
        /// <summary>
        /// The default returns null, so callers of the blind step must treat null as "no result".
        /// </summary>
        public virtual string EnAPI_Scanner_BlindStep(string provParam, string stepParams) { return null; }
        public abstract bool EnAPI_Teletext_SetSettings(bool enableParser, int codepage);
        public abstract string EnAPI_Teletext_GetPage(int page, int subpage);
        public abstract string EnAPI_Teletext_GetPagesAccessMask();
        public abstract string EnAPI_Teletext_GetSubPagesAccessMask(int pagenum);
        public abstract string EnAPI_Teletext_GetState(long numberofupdate);
        /// <summary>
        /// Sync recording, CI menu and mosaic requests all default to false, so platforms that do
        /// not override them refuse the request.
        /// </summary>
        public virtual bool EnAPI_SetSyncRecordMode(bool en) { return false; }

        public enum ECIMenuCmd { OpenMenu, CloseMenu, Answer, };
        public virtual bool EnAPI_CIMenuCommand(ECIMenuCmd cmd, int slot, int answer_imenu, string answer_string) { return false; }

        public virtual bool EnApi_MosaicRequest(int width, int height, int ChannelsCount, string channels) { return false; }

        #endregion

        #region abstract static member

        // Экспортные методы интерфейса, передаваемых Движку, реализуются CppAndCSharpWrapper и если его нет, то должна быть предусмотрена заглушка.
        public static IEnginePlatformApi g_EnginePlatformApi;
        public static IStringToEngineBaseConvertor g_StringToEngineBaseConvertor;

        #endregion
        #region do not override methods
        /// <summary>
        /// Even in this region the members are virtual and default to IntPtr.Zero, a no-op or
        /// false; CPP_SaveText and CPP_GetMAC are abstract and must be implemented.
        /// </summary>
        public virtual System.IntPtr EnAPI_Graph_GetTimeshiftIconUtc(System.DateTime st) { return System.IntPtr.Zero; }
        public virtual void EnAPI_Graph_UpdatePmtAgain(GraphID graphID) { }
        public virtual bool EnAPI_Graph_SetECMPid(GraphID graphID, int pid) { return false; }
        public abstract void CPP_SaveText(string fname, string text, bool isAppnedOrNew);
        public virtual System.IntPtr EnAPI_SendWmMessage(int msg, System.IntPtr wParam, System.IntPtr lParam) { return System.IntPtr.Zero; }

        public abstract string CPP_GetMAC();

        /// <summary>
        /// Module_Set has two overloads, one selecting a module by string id and one taking a
        /// ModuleInfo list; both default to false.
        /// </summary>
        public virtual bool Module_ShowDialog(System.IntPtr wndOr0, EModuleListType type, string id) { return false; }
        public virtual bool Module_Set(EModuleListType type, string id) { return false; }
        public virtual bool Module_Set(EModuleListType type, List<ModuleInfo> list) { return false; }

        /// <summary>
        /// Identifies the dialog that Dialogs_Get reads and Dialogs_Set writes for a given
        /// DeviceID.
        /// </summary>
        public enum ECPDialogs
        {
            None, Reg, BDA, 
            ProxyIPTV, ProxyInternetTV,
        }
        public virtual string Dialogs_Get(ECPDialogs dialogID, DeviceID devID) { return null; }
        public enum EDialogResult
        {
            OK,
            OkRequestRestart,
            ParamsNotCorrect,
        }
        /// <summary>
        /// The default rejects every data string with ParamsNotCorrect, so a platform without
        /// dialog support never reports OK.
        /// </summary>
        public virtual EDialogResult Dialogs_Set(ECPDialogs dialogID, DeviceID devID, string  data) { return EDialogResult.ParamsNotCorrect; }
        #endregion

    }


    /// <summary>
    /// Holds the same settings that EnAPI_Preinit takes as separate arguments, in the same order,
    /// except that CustomMode is typed ECustomMode where that call takes an int.
    /// </summary>
    public class EngineInitParams
    {
        public bool bNoGraphMode;
        public string configPath;
        public bool bRestartApplication;
        public bool bEnableCrashReport;
        public bool bServiceMode;
        public ECustomMode CustomMode;
        public string CustomParams;
    }

    /// <summary>
    /// Pairs a preset name with a short ID; the constructor stores both as given, with no check for
    /// null names or duplicate IDs.
    /// </summary>
    public class CommonEqPreset
    {
        public string Name;
        public short ID;
        public CommonEqPreset(string n, short id)
        {
            Name = n;
            ID = id;
        }

    }
    /// <summary>
    /// Wraps a surface or parent-window value of any type for EnAPI_Graph_SetSurfaceOrParentWnd, so
    /// the receiver has to test SurfaceValue's runtime type before using it.
    /// </summary>
    public class MySurfaceWrapper
    {
        public object SurfaceValue;    // System.Windows.Controls.Canvas, System.Windows.Media.Color, MySurfaceWrapper
        public MySurfaceWrapper(object o, bool fake) { SurfaceValue = o; }

        // CALL FROM UI THREAD. From UI thread call engine with serialization.
        public void OnDestroy()
        {
            // if SurfaceValue equal EmptyValue, SurfaceValue may be delete with no call OnDestroy.
        }
    }
    /// <summary>
    /// A snapshot of one graph's playback state; the static members keep the most recent snapshot
    /// of the current graph.
    /// </summary>
    public class GraphPlaybackInfo
    {
        /// <summary>
        /// Field initializers run before this body, so Signal and TimeShift already exist here; the
        /// three signal values start at -1 and TimeShift starts from the TimeShiftStatus defaults.
        /// </summary>
        public GraphPlaybackInfo()
        {
            Signal.m_bSignalLockedOrMinus = -1;
            Signal.m_bSignalPresentOrMinus = -1;
            Signal.m_QualityOrMinus = -1;
        }

        public BaseTypes.ETunerTypes TunerType;
        public bool bIsPaused;
        public bool bIsCrypted;
        public bool IsMoreOneStream;
        public EEnginePlayBackMode EnginePlayBackMode;
        public bool bIsTS;
        public EVideoFormatType VideoType;
        public SignalInfo Signal = new SignalInfo();
        public TimeShiftStatus TimeShift = new TimeShiftStatus();

        /// <summary>
        /// The state of the current graph as the last UpdateStaticByTimer read it; null before
        /// the first read or while nothing plays.
        /// </summary>
        public static GraphPlaybackInfo LastVaule = null;

        /// <summary>
        /// Reads the state of the current graph from the engine (null while nothing plays); the
        /// engine layer of the UI sets it.
        /// </summary>
        public static System.Func<GraphPlaybackInfo> g_CurrentGraphInfoReader = null;

        /// <summary>
        /// Reads the state of the current graph into LastVaule (the engine's timer calls it every
        /// second).
        /// </summary>
        public static void UpdateStaticByTimer()
        {
            // Copies the delegate into a local first, so a reader that is cleared on another
            // thread between the null check and the call cannot cause a NullReferenceException.
            System.Func<GraphPlaybackInfo> r = g_CurrentGraphInfoReader;
            // With no reader set, LastVaule becomes null; otherwise it takes whatever the reader
            // returns, which may also be null.
            LastVaule = r == null ? null : r();
        }
    }

    /// <summary>
    /// Base for one graph's connection state: derived classes set the state through SetState and
    /// SetErrorFromProvider, and the members here read it, some under the _Sync lock.
    /// </summary>
    public abstract class GraphStatus
    {
        #region public member and methods
        public BaseEngine.GraphID GraphID;

        /// <summary>
        /// The categories GetErrorHint returns for a failed connection.
        /// </summary>
        public enum EErrorHint { None, ConnectionOrUrl, Url, GarroDorSettings };

        /// <summary>
        /// Extra status text, reset to an empty string by ResetStatus.
        /// </summary>
        protected string _Extra = "";

        public abstract void SetErrorFromProvider(string s);
        protected bool _bErrorFromProviders;
        protected bool _bCrypted;
        /// <summary>
        /// Reads and writes go straight to __State with no lock of their own; a caller that needs a
        /// consistent reading takes _Sync, as the IsPlayback... properties do.
        /// </summary>
        protected BaseEngine.ENetworkConnectionStatus _State { get { return __State; } set { __State = value; } }
        public bool IsPreparing { get { return _State == ENetworkConnectionStatus.Preparing2; } }
        public bool IsBuffering { get { return _State == ENetworkConnectionStatus.Buffering; } }
        /// <summary>
        /// Error states are the negative ENetworkConnectionStatus values, so any negative state
        /// counts as an error here, including ones GetErrorHint does not map.
        /// </summary>
        public bool IsError { get { return (int)_State < 0; } }
        protected ENetworkConnectionStatus __State;
        /// <summary>
        /// Offline counts as "none", so a graph that has just been reset, and is therefore Offline,
        /// satisfies this and IsPlaybackOrBufferingOrNone but not IsPlaybackOrBuffering.
        /// </summary>
        public bool IsPlaybackOrNone { get { lock (_Sync) { return _State == ENetworkConnectionStatus.Offline || _State == ENetworkConnectionStatus.Playing; } } }
        public bool IsPlaybackOrBuffering { get { lock (_Sync) { return _State == ENetworkConnectionStatus.Buffering || _State == ENetworkConnectionStatus.Playing; } } }
        public bool IsPlaybackOrBufferingOrNone { get { lock (_Sync) { return _State == ENetworkConnectionStatus.Buffering || _State == ENetworkConnectionStatus.Playing || _State == ENetworkConnectionStatus.Offline; } } }
        public abstract void SetState(ENetworkConnectionStatus state, int buffering);

        /// <summary>
        /// Set while the graph plays a file instead of a channel.
        /// </summary>
        public bool IsFile;

        public delegate void OnPlaybackStatusChangedHandler(ENetworkConnectionStatus status);
        /// <summary>
        /// Raised by derived classes, on the caller's thread, whenever the state of a graph changes.
        /// </summary>
        public static event OnPlaybackStatusChangedHandler OnPlaybackStatusChanged;
        /// <summary>
        /// Static, so every GraphStatus instance raises to the same subscribers; the event is
        /// copied to a local so an unsubscribe on another thread cannot null it between the check
        /// and the call.
        /// </summary>
        protected static void DoPlaybackStatusChanged(ENetworkConnectionStatus status)
        {
            OnPlaybackStatusChangedHandler ev = OnPlaybackStatusChanged;
            if (ev != null)
                ev(status);
        }
        /// <summary>
        /// Maps a failed state to a hint under _Sync: host-not-found, DNS, connection-failed and
        /// timeout errors give ConnectionOrUrl, NetError_NotSupported gives GarroDorSettings, and
        /// the other listed errors give Url.
        /// </summary>
        public EErrorHint GetErrorHint()
        {
            lock (_Sync)
            {
                // Non-error states leave before the switch, so Playing, Buffering or Offline
                // always give EErrorHint.None.
                if ((int)_State >= 0)
                    return EErrorHint.None;

                switch (_State)
                {
                    case ENetworkConnectionStatus.NetError_HostNotFounded:
                        return EErrorHint.ConnectionOrUrl;
                    case ENetworkConnectionStatus.NetError_BadAddress:
                        return EErrorHint.Url;
                    case ENetworkConnectionStatus.NetError_DnsError:
                        return EErrorHint.ConnectionOrUrl;
                    case ENetworkConnectionStatus.NetError_ConnectionFailed:
                        return EErrorHint.ConnectionOrUrl;
                    case ENetworkConnectionStatus.NetError_InvalidURL:
                        return EErrorHint.Url;
                    case ENetworkConnectionStatus.NetError_ResourceNotFounded404:
                        return EErrorHint.Url;
                    case ENetworkConnectionStatus.NetError_HtmlAnswer:
                        return EErrorHint.Url;
                    case ENetworkConnectionStatus.NetError_TimeOut:
                        return EErrorHint.ConnectionOrUrl;
                    case ENetworkConnectionStatus.NetError_NotSupported:
                        return EErrorHint.GarroDorSettings;
                    case ENetworkConnectionStatus.NetError_401InvalidLoginPass:
                        return EErrorHint.Url;
                    case ENetworkConnectionStatus.NetError_CannotFindActivePeers:
                        return EErrorHint.Url;
                    case ENetworkConnectionStatus.NetError_NoAdsOnly:
                        return EErrorHint.Url;

                }

                // Reached by negative states the switch does not list, so an unlisted error state
                // also yields None.
                return EErrorHint.None;
            }
        }

        /// <summary>
        /// Playing and Offline always count; Buffering counts only when isFileMode is true. For
        /// example, Buffering with isFileMode false gives false. This check reads the state without
        /// taking _Sync.
        /// </summary>
        public bool IsEmptyState(bool isFileMode)
        {
            return _State == ENetworkConnectionStatus.Playing || _State == ENetworkConnectionStatus.Offline || (isFileMode && _State == ENetworkConnectionStatus.Buffering);
        }

        /// <summary>
        /// Buffering level and peer count, both set back to 0 by ResetStatus.
        /// </summary>
        protected int _Buffering = 0;
        protected int _Peers = 0;

        /// <summary>
        /// Rebinds the status to grID and returns it to Offline with no provider error, zero
        /// counters and empty extra text; it does not take _Sync and leaves _bCrypted and IsFile
        /// unchanged.
        /// </summary>
        public virtual void ResetStatus(GraphID grID)
        {
            GraphID = grID;
            _bErrorFromProviders = false;
            _State = BaseEngine.ENetworkConnectionStatus.Offline;
            _Peers = 0;
            _Buffering = 0;
            _Extra = "";
        }

        /// <summary>
        /// Assigning an int to an object field boxes it, so each instance gets its own lock object.
        /// </summary>
        protected object _Sync = 10;

        #endregion
    }

    /// <summary>
    /// Bitmap subtitle data passed to subscribers through StaticProgEngineEvents.DoBitmapSubtitles;
    /// Bitmap is an untyped object, so receivers must know its runtime type.
    /// </summary>
    public class BitmapSubtitlesParams
    {
        public object Bitmap;
        public int DataSize;
        public bool ext;
        public bool last;

        public float Left;
        public float Top;
        public float Right;
        public float Bottom;
    }

    /// <summary>
    /// Typed scanner contract: Create prepares a scan, ScanTransponder runs it, GetChannels and
    /// GetDeliverySystemInfoList read the results, and DoAfterScanTransponder reports each scan's
    /// lock state to subscribers.
    /// </summary>
    public abstract class EngineScannerApi
    {
        public abstract bool Create(ProviderParams p, bool blindSearchMode);
        public abstract bool ScanTransponder(TransponderInfo tr);
        // return null, if no data from last scan operation.
        public abstract List<Channel> GetChannels(int fromIndex, ref bool _lock);
        public abstract List<DeliverySystemInfo> GetDeliverySystemInfoList();
        public abstract void Abort();
        /// <summary>
        /// Clears every AfterScanTransponder subscriber; an override that does not call
        /// base.Destroy keeps them attached.
        /// </summary>
        public virtual void Destroy() { AfterScanTransponder = null; }
        #region Add Event
        public delegate void OnAfterScanTransponderHandler(bool _lock);
        public event OnAfterScanTransponderHandler AfterScanTransponder;
        /// <summary>
        /// Does nothing when no handler is subscribed; otherwise each subscriber runs on the
        /// caller's thread with the lock flag.
        /// </summary>
        public void DoAfterScanTransponder(bool signal_locked) { if (AfterScanTransponder != null) AfterScanTransponder(signal_locked); }
        /// <summary>
        /// Drops every AfterScanTransponder subscriber (a scanner page that closes).
        /// </summary>
        public void ResetOnAfterScanTransponder() { AfterScanTransponder = null; }
        #endregion

        /// <summary>
        /// Receives the updated channel through the ref parameter, so the caller's new_channel
        /// variable may be replaced.
        /// </summary>
        public abstract bool UpdateChannel(Channel channel, ref Channel new_channel);

    }
}
