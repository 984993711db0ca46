// Stands in for the native playback engine (playback, DVB tuners, recording, timeshift,
// teletext, scanner), which cannot be had here. It is the platform-API class that
// UicApi.IAdcEngines.GetEnginePlatformApi() hands to the program: it keeps the state that the
// calls set (graphs, the current channel or URL, play/pause/stop, volume, audio tracks,
// subtitles, recordings, timeshift position, scan, teletext pages) and answers from it in the
// engine's own text forms (read back by UIC.Engines.ProgEngine.JniTextConvertor). It decodes
// nothing and has no tuners or network: what they would receive is the air (StandInAir) that the
// host hands in. Its events come in order from one event thread (StandInEvents). It reports the
// licence state of an unregistered engine and accepts no registration key.
using System;
using System.Collections.Generic;
using System.Text;
using BaseEngine;
using BaseTypes;
using UIC.Engines.ProgEngine;
using EDeviceListType = BaseEngineCP.EModuleListType;
using GraphPlaybackInfo = BaseEngineCP.GraphPlaybackInfo;
using MySurfaceWrapper = BaseEngineCP.MySurfaceWrapper;

namespace EngineStandIn
{
    public class EngineStandInApi : EnginePlatformApi
    {
        public const int EngineVersion = 100;
        public const string EngineName = "Engine stand-in";

        readonly object _cs = new object();
        readonly Dictionary<int, StandInGraph> _Graphs = new Dictionary<int, StandInGraph>();
        int _CurrentGraph = -1;
        int _NextGraphID = 1;
        int _NextRecordID = 1;

        public readonly StandInAir Air = new StandInAir();
        public readonly StandInScanner Scanner;
        public readonly StandInTeletext Teletext = new StandInTeletext();
        readonly StandInEvents _Events;
        /// <summary>
        /// The UI player side of the engine's graph (CreatePlayerForProgEngineManager): streams
        /// played by the UI player are handed to it.
        /// </summary>
        UIC.Engines.ProgEngine.UIPlayerForProgEngine.Manager _PlayerManager;
        /// <summary>
        /// The address last handed to the UI player, or null.
        /// </summary>
        public string UiPlayerUrl;

        string _UrlAskedFor;

        // state set by the calls
        public string LogPath;
        public int LogLevel;
        public bool Preinited;
        public bool Started;
        public bool Suspended;
        public int LastUIThreadCall;
        public MySurfaceWrapper Surface;
        public int VideoX, VideoY, VideoW, VideoH;
        public int Volume = 100;
        public string RecordPath;
        public string TimeshiftFile;
        public long TimeshiftSize;
        public int CustomMode;
        public string CustomParams;
        public bool SubtitlesSetting;
        public int CodecsPossibility;
        public string Codecs = "";
        public bool RemuxForOpenMAX;
        public bool SavePictureFromPreviousChannel;
        public long PreferredLanguage;
        public bool NotAc3IfPossible;
        public int AudioDelayMS;
        public int MediaPlayerPlusState = -1;
        public string StartedDevices = "";
        public bool APEnabled;
        public bool APEqualizerEnabled;
        public int APAgcPeriodMS;
        public bool APAgcFirstPeriod;
        public int[] EqualizerBands = new int[11];
        public bool SpectrumEnabled;

        /// <summary>
        /// The calls the engine received, last ones at the end (at most 200 kept).
        /// </summary>
        public readonly List<string> Journal = new List<string>();

        public EngineStandInApi()
        {
            _Events = new StandInEvents(Note);
            Scanner = new StandInScanner(Air, _Events);
            Air.Changed += OnAirChanged;
        }

        /// <summary>
        /// The stream that plays changed on the air: the engine tells its network state now (e.g.
        /// it buffers, or its connection failed, or it plays again).
        /// </summary>
        void OnAirChanged(StandInAir.Stream s)
        {
            ENetworkConnectionStatus st;
            lock (_cs)
            {
                StandInGraph g = FindGraph(Graph_Current);
                if (g == null || g.Channel == null || g.Air == null || !(s.Url != null ? s.Url == g.Air.Url : s.FrequencyKHz == g.Air.FrequencyKHz && s.Sid == g.Air.Sid))
                    return;
                g.Air = s;
                g.State = st = s.State;
            }
            int buffer = st == ENetworkConnectionStatus.Playing ? 100 : s.BufferPercent;
            _Events.Post(() => _BackApi.DoChangeTunerState((int)st, buffer, 0));
        }

        /// <summary>
        /// Waits until the events told so far were delivered.
        /// </summary>
        public bool FlushEvents(int timeoutMs)
        {
            return _Events.Flush(timeoutMs);
        }

        void Note(string s)
        {
            lock (Journal)
            {
                Journal.Add(s);
                if (Journal.Count > 200)
                    Journal.RemoveAt(0);
            }
            if (LogLevel > 0 && !string.IsNullOrEmpty(LogPath))
            {
                try
                {
                    System.IO.File.AppendAllText(System.IO.Path.Combine(LogPath, "EngineStandIn.log"),
                        DateTime.Now.ToString("HH:mm:ss.fff ") + s + Environment.NewLine);
                }
                catch
                {
                }
            }
        }

        public string LastCall
        {
            get
            {
                lock (Journal)
                {
                    return Journal.Count == 0 ? "" : Journal[Journal.Count - 1];
                }
            }
        }

        public override UIC.Engines.ProgEngine.UIPlayerForProgEngine.Manager CreatePlayerForProgEngineManager(ProgDvbEngineGraph en)
        {
            _PlayerManager = new UIC.CPCOwnerManager().CreatePlayerForProgEngineManager(en, this);
            return _PlayerManager;
        }

        public override bool IsPossible()
        {
            return true;
        }

        #region graphs

        /// <summary>
        /// 0 (and the media player's graph number) stand for the current graph.
        /// </summary>
        StandInGraph FindGraph(int graphID)
        {
            StandInGraph g;
            if (graphID == Graph_Current || graphID == GraphID.MediaPlayerGraphID().UnsafeID)
                graphID = _CurrentGraph;
            return _Graphs.TryGetValue(graphID, out g) ? g : null;
        }

        StandInGraph CurrentOrNewGraph()
        {
            StandInGraph g = FindGraph(Graph_Current);
            if (g == null)
            {
                g = new StandInGraph(_NextGraphID++);
                _Graphs[g.ID] = g;
                _CurrentGraph = g.ID;
            }
            return g;
        }

        /// <summary>
        /// The graph that plays now, or null.
        /// </summary>
        public StandInGraph CurrentGraph
        {
            get
            {
                lock (_cs)
                {
                    return FindGraph(Graph_Current);
                }
            }
        }

        public List<StandInGraph> Graphs
        {
            get
            {
                lock (_cs)
                {
                    return new List<StandInGraph>(_Graphs.Values);
                }
            }
        }

        #endregion

        #region start / stop

        public override void EnAPI_EnableLog(string logPath, int loglevel)
        {
            LogPath = logPath;
            LogLevel = loglevel;
            Note("EnableLog " + loglevel);
        }

        public override bool EnAPI_Preinit()
        {
            Preinited = true;
            Note("Preinit");
            return true;
        }

        public override bool EnAPI_Start()
        {
            Started = true;
            Suspended = false;
            Note("Start");
            return true;
        }

        public override bool EnAPI_UnregistrationBackApi()
        {
            Note("UnregistrationBackApi");
            return true;
        }

        public override void EnAPI_Stop()
        {
            lock (_cs)
            {
                foreach (StandInGraph g in _Graphs.Values)
                {
                    StopRecordLocked(g);
                    g.Stop();
                }
                _Graphs.Clear();
                _CurrentGraph = -1;
                Started = false;
            }
            Scanner.Destroy();
            Note("Stop");
        }

        public override void EnAPI_EngineSuspend()
        {
            Suspended = true;
            Note("Suspend");
        }

        public override void EnAPI_NativeEngineResume()
        {
            Suspended = false;
            Note("Resume");
        }

        public override void EnAPI_UIThreadCall(int param)
        {
            LastUIThreadCall = param;
        }

        public override void EnAPI_SetSurface(MySurfaceWrapper v)
        {
            Surface = v;
            Note("SetSurface " + (v == null ? "null" : "set"));
        }

        public override void EnAPI_MoveVideoWindow(int x, int y, int w, int h)
        {
            VideoX = x;
            VideoY = y;
            VideoW = w;
            VideoH = h;
        }

        public override bool EnAPI_SetSettings(string recPath, string timeshiftFile, long timeShiftSize, int customMode, string customParams, bool bEnSubtitles)
        {
            RecordPath = recPath;
            TimeshiftFile = timeshiftFile;
            TimeshiftSize = timeShiftSize;
            CustomMode = customMode;
            CustomParams = customParams;
            SubtitlesSetting = bEnSubtitles;
            Note("SetSettings " + (recPath ?? ""));
            return true;
        }

        public override void EnAPI_SetCodecs(int posibility, string codecs, bool bRemuxForOpenMAX, bool bSavePictureFromPreviousChannel)
        {
            CodecsPossibility = posibility;
            Codecs = codecs ?? "";
            RemuxForOpenMAX = bRemuxForOpenMAX;
            SavePictureFromPreviousChannel = bSavePictureFromPreviousChannel;
            Note("SetCodecs " + Codecs);
        }

        public override void EnAPI_SetPreferredLng(long lng_uint32, bool notSelectAC3ifPossible, int audioDelay)
        {
            PreferredLanguage = lng_uint32;
            NotAc3IfPossible = notSelectAC3ifPossible;
            AudioDelayMS = audioDelay;
        }

        #endregion

        #region about and registration

        /// <summary>
        /// The hardware ID of this machine as the registration page shows it.
        /// </summary>
        public static string HardwareID()
        {
            uint h = 2166136261;
            foreach (char c in Environment.MachineName + "/" + Environment.UserName)
                h = (h ^ c) * 16777619;
            return string.Format("{0:X4}-{1:X4}", h >> 16, h & 0xFFFF);
        }

        public override AboutEngineInfo GetAboutEngineInfo()
        {
            // an unregistered engine: no registration, no trial days left
            string s = string.Format("ev{0}||rl1||ed{1}||rs{2}||rt0||lt{3}||pv0",
                EngineVersion, EngineName, (int)ERegistrationState.NotRegistered, (int)ELicenceType.DemoBlock);
            return JniTextConvertor.Jni2AboutEngineInfo(s);
        }

        public override EngineRegistrationState Reg_GetStatus()
        {
            string s = string.Format("lt{0}||st{1}||rn1||nm||id{2}||tr0",
                (int)ELicenceType.DemoBlock, (int)EngineRegistrationState.ELongRegistrationState.sInvalidLicense, HardwareID());
            return JniTextConvertor.Jni2EngineRegistrationState(s);
        }

        /// <summary>
        /// The stand-in cannot check keys, so it accepts none.
        /// </summary>
        public override EngineRegistrationParams.EResult Reg_Set(EngineRegistrationParams p)
        {
            Note("Reg_Set refused");
            return EngineRegistrationParams.EResult.InvalidRegistrationKey;
        }

        #endregion

        #region playback

        public override int EnAPI_SetChannel(string chParams, string provParams, string extFields, int setmode, int forcePlaybackMode, int IDOfSetChannelOperation)
        {
            Channel ch = StandInChannelText.Read(chParams);
            if (ch == null)
            {
                Note("SetChannel error: no channel");
                return -1;
            }
            StandInAir.Stream air = Air.Find(ch);
            EEnginePlayBackMode mode = (EEnginePlayBackMode)forcePlaybackMode;
            // MediaPlayerPlus: the UI player plays the stream. AC3 audio, which the engine does not
            // decode, goes the way the options tell (pwac3 of the codec settings) unless the
            // channel is played some other way already.
            bool toUiPlayer = mode == EEnginePlayBackMode.MediaPlayerPlus && !string.IsNullOrEmpty(ch.m_Url);
            bool switchToUiPlayer = false;
            int notSupported = -1;
            if (!toUiPlayer && air != null && air.Ac3 && mode == EEnginePlayBackMode.None && ch.m_PlaybackTag == 0)
            {
                switch (Ac3Way)
                {
                    case CPC.Engines.EnginesSettings.EAc3PlaybackWay.MediaPlayerPlus:
                        switchToUiPlayer = toUiPlayer = !string.IsNullOrEmpty(ch.m_Url);
                        break;
                    case CPC.Engines.EnginesSettings.EAc3PlaybackWay.MediaPlayer:
                        notSupported = (int)EngineBackApi.ENotSupportOperation.TryMediaPlayer;
                        break;
                    case CPC.Engines.EnginesSettings.EAc3PlaybackWay.ExternalPlayer:
                        notSupported = (int)EngineBackApi.ENotSupportOperation.ExternalPlayer;
                        break;
                    case CPC.Engines.EnginesSettings.EAc3PlaybackWay.AsUsual:
                        notSupported = (int)EngineBackApi.ENotSupportOperation.ErrorMessageAc3;
                        break;
                }
            }
            StandInGraph g;
            lock (_cs)
            {
                g = CurrentOrNewGraph();
                StopRecordLocked(g);
                g.ProviderParamsText = provParams ?? "";
                g.ExtFieldsText = extFields ?? "";
                g.SetMode = setmode;
                g.PlaybackMode = switchToUiPlayer ? EEnginePlayBackMode.MediaPlayerPlus : mode;
                g.SetChannelOperationID = IDOfSetChannelOperation;
                g.Play(ch, null, air);
                if (notSupported >= 0)
                    g.State = ENetworkConnectionStatus.NetError_NotSupported;
            }
            Teletext.Clear();
            UiPlayerUrl = null;
            Note("SetChannel " + ch.m_Caption + " " + ch.m_Url + (g.PlaybackMode != EEnginePlayBackMode.None ? " (" + g.PlaybackMode + ")" : ""));
            UIC.Engines.ProgEngine.UIPlayerForProgEngine.Manager m = _PlayerManager;
            string url = ch.m_Url;
            int op = IDOfSetChannelOperation;
            // a channel handed without its address (a service's, before its login): the engine
            // asks the program for it once (UpdateDynamicUrl); the address comes as a new setting
            // of the channel
            string asked = _UrlAskedFor;
            _UrlAskedFor = Channel.IsReadableUrl(url) || string.IsNullOrEmpty(url) ? null : ch.m_Caption;
            if (_UrlAskedFor != null && _UrlAskedFor != asked)
                _Events.Post(() => _BackApi.DoUpdateDynamicUrl(StandInChannelText.Write(ch)));
            if (notSupported >= 0)
                _Events.Post(() => _BackApi.DoNotSupportedChannel(url, "AC3", notSupported, false));
            if (toUiPlayer && m != null)
            {
                // the engine hands the stream to the UI player (switching the player first when
                // it chose it itself)
                _Events.Post(() =>
                {
                    if (switchToUiPlayer)
                        m.ChangePlaybackMode(op, EChannelPlaybackModeTag.MediaPlayerPlus);
                    UiPlayerUrl = url;
                    Note("UI player " + url);
                    ((UIC.Engines.UIPlayerForProgEngineManager)m).PlayUrl(op, url, false);
                });
            }
            RaisePlaybackEvents(g);
            return g.ID;
        }

        public override bool EnAPI_PlaybackFile(string fname, bool isTest)
        {
            if (string.IsNullOrEmpty(fname) || !System.IO.File.Exists(fname))
            {
                Note("PlaybackFile not found " + fname);
                return false;
            }
            Channel ch = new Channel();
            ch.m_TunerType = ETunerTypes.ttFilename;
            ch.m_Caption = System.IO.Path.GetFileName(fname);
            ch.m_Url = fname;
            StandInGraph g;
            lock (_cs)
            {
                g = CurrentOrNewGraph();
                StopRecordLocked(g);
                g.ProviderParamsText = "";
                g.ExtFieldsText = "";
                g.Play(ch, fname, null);
            }
            Teletext.Clear();
            Note("PlaybackFile " + fname + (isTest ? " test" : ""));
            RaisePlaybackEvents(g);
            return true;
        }

        /// <summary>
        /// The way AC3 audio is played (pwac3 of the codec settings).
        /// </summary>
        public CPC.Engines.EnginesSettings.EAc3PlaybackWay Ac3Way
        {
            get
            {
                foreach (string f in JniTextConvertor.MySplit(Codecs ?? ""))
                    if (f.StartsWith("pwac3="))
                        return (CPC.Engines.EnginesSettings.EAc3PlaybackWay)Tools.MyStrings.SafeToInt(f.Substring(6));
                return CPC.Engines.EnginesSettings.EAc3PlaybackWay.AsUsual;
            }
        }

        /// <summary>
        /// What the engine tells after it opened a stream, on its event thread: the tuner state,
        /// what the stream tells about itself (its headers), the media properties (its tables were
        /// read) and the start of rendering.
        /// </summary>
        void RaisePlaybackEvents(StandInGraph g)
        {
            int id = g.ID;
            ENetworkConnectionStatus st = g.State;
            string mp = g.MediaPropertiesText();
            StandInAir.Stream air = g.Air;
            Channel ch = g.Channel;
            _Events.Post(() =>
            {
                _BackApi.DoChangeTunerState((int)st, st == ENetworkConnectionStatus.Playing ? 100 : air != null ? air.BufferPercent : 0, 0);
                if (st != ENetworkConnectionStatus.Playing)
                    return;
                if (air != null && (air.Name.Length > 0 || air.Description.Length > 0))
                {
                    BaseEngine.ChannelTextInfo info = new BaseEngine.ChannelTextInfo();
                    info.m_Channel = ch;
                    info.m_Name = air.Name;
                    info.m_Description = air.Description;
                    info.m_bAudioPresent = true;
                    info.m_bVideoPresent = !air.Radio;
                    info.m_bFirstMarkOnChannel = true;
                    _BackApi.DoChannelTextInfo2(info);
                }
                _BackApi.DoMediaProperties(id, mp);
                _BackApi.DoAfterInitPlayback();
            });
        }

        public override Channel EnAPI_GetEngineChannel(int graphID)
        {
            lock (_cs)
            {
                StandInGraph g = FindGraph(graphID);
                if (g == null || g.Channel == null)
                    return null;
                // a fresh copy, as read from the engine's text form
                return JniTextConvertor.JniToChannel(StandInChannelText.Write(g.Channel));
            }
        }

        public override SubChannelsUrlCollection EnAPI_GetSubChannels(long devID)
        {
            string s;
            lock (_cs)
            {
                StandInGraph g = FindGraph(Graph_Current);
                s = g == null ? "" : g.SubChannelsText();
            }
            return JniTextConvertor.JniToSubChannelsUrlCollection(s);
        }

        public override void EnAPI_StopChannel(int graphID)
        {
            lock (_cs)
            {
                StandInGraph g = FindGraph(graphID);
                if (g == null)
                    return;
                StopRecordLocked(g);
                g.Stop();
            }
            Teletext.Clear();
            Note("StopChannel");
        }

        public override bool EnAPI_Pause(int graphID)
        {
            bool r;
            lock (_cs)
            {
                StandInGraph g = FindGraph(graphID);
                r = g != null && g.TogglePause();
                if (r)
                    Note(g.Paused ? "Pause" : "Play");
            }
            return r;
        }

        public override bool EnAPI_ChangePosition(int deltaSeconds, int generation)
        {
            lock (_cs)
            {
                StandInGraph g = FindGraph(Graph_Current);
                bool r = g != null && g.ChangePosition(deltaSeconds, generation);
                if (r)
                    Note("ChangePosition " + deltaSeconds);
                return r;
            }
        }

        public override void EnAPI_MediaPlayerPlusPlayState(int bufferingOrMinusForPlay)
        {
            MediaPlayerPlusState = bufferingOrMinusForPlay;
        }

        public override bool EnAPI_SetSubtitles(bool en, int pid, bool isTeletext)
        {
            lock (_cs)
            {
                StandInGraph g = FindGraph(Graph_Current);
                if (g == null || g.Channel == null)
                    return false;
                g.SubtitlesEnabled = en;
                g.SubtitlesPid = pid;
                g.SubtitlesTeletext = isTeletext;
                g.Channel.m_rawCurrentSubtitle = (sbyte)(en ? g.TrackIndex(pid, true) : -1);
            }
            Note("SetSubtitles " + (en ? pid.ToString() : "off"));
            return true;
        }

        public override bool EnAPI_SetAudioPid(int graphID, int type, int pid)
        {
            lock (_cs)
            {
                StandInGraph g = FindGraph(graphID);
                if (g == null || g.Channel == null)
                    return false;
                g.AudioType = type;
                g.AudioPid = pid;
                int i = g.TrackIndex(pid, false);
                if (i >= 0)
                    g.Channel.SetAudioIndex(i);
            }
            Note("SetAudioPid " + pid);
            return true;
        }

        public override void EnAPI_SetVolume_loc(int v)
        {
            Volume = v;
            Note("SetVolume " + v);
        }

        public override string EnAPI_GetMemoryReport()
        {
            lock (_cs)
            {
                int rec = 0;
                foreach (StandInGraph g in _Graphs.Values)
                    if (g.Record != null)
                        rec++;
                return string.Format("graphs {0}, records {1}, teletext parser {2}", _Graphs.Count, rec, Teletext.ParserEnabled ? "on" : "off");
            }
        }

        public override string EnAPI_GetDebugState(int graphID)
        {
            lock (_cs)
            {
                StandInGraph g = FindGraph(graphID);
                if (g == null)
                    return "no graph";
                return string.Format("graph {0}: {1} {2}{3}, delay {4}s", g.ID, g.State,
                    g.Channel == null ? "-" : g.Channel.m_Caption, g.Paused ? " (paused)" : "", (int)g.Delay.TotalSeconds);
            }
        }

        /// <summary>
        /// The state of the current graph in the engine's text form (comma separated); null while
        /// no graph exists.
        /// </summary>
        public string GetAllStateText()
        {
            // while the scanner works, the signal of the transponder it tunes
            string scan = Scanner.SignalStateText();
            if (scan != null)
                return scan;
            lock (_cs)
            {
                StandInGraph g = FindGraph(Graph_Current);
                if (g == null)
                    return null;
                StringBuilder sb = new StringBuilder();
                bool ok = g.State == ENetworkConnectionStatus.Playing;
                sb.AppendFormat("dn{0},dt0,ds0,db{1},dq-1,dl{2},dp0,dr0", (int)g.State, ok ? 100 : g.Air != null ? g.Air.BufferPercent : 0, ok ? 1 : 0);
                if (g.Channel != null)
                {
                    sb.AppendFormat(",tt{0},{1}", (int)g.Channel.m_TunerType, g.TimeshiftText());
                    sb.AppendFormat(",ms{0}", g.AudioStreamsCount() > 1 ? 1 : 0);
                    sb.AppendFormat(",vf{0}", (int)g.Channel.m_VideoFormat);
                }
                sb.AppendFormat(",gp{0},pc0,pm{1},ts1", g.Paused ? 1 : 0, (int)g.PlaybackMode);
                return sb.ToString();
            }
        }

        public override GraphPlaybackInfo EnAPI_ThGetAllState(ref string criticalMessage)
        {
            string s = GetAllStateText();
            if (s == null)
                return null;
            return JniTextConvertor.JniToEngineState(s, ref criticalMessage);
        }

        public override MediaProperties EnAPI_ThMediaProperties(int graphID)
        {
            string s;
            lock (_cs)
            {
                StandInGraph g = FindGraph(graphID);
                s = g == null ? "" : g.MediaPropertiesText();
            }
            return JniTextConvertor.JniToMediaProperties(s);
        }

        public override bool EnAPI_GraphsSelect(int graphID)
        {
            lock (_cs)
            {
                StandInGraph g = FindGraph(graphID);
                if (g == null)
                    return false;
                _CurrentGraph = g.ID;
                return true;
            }
        }

        public override bool EnAPI_GraphsClose(int graphID)
        {
            lock (_cs)
            {
                StandInGraph g = FindGraph(graphID);
                if (g == null)
                    return false;
                StopRecordLocked(g);
                g.Stop();
                _Graphs.Remove(g.ID);
                if (_CurrentGraph == g.ID)
                {
                    _CurrentGraph = -1;
                    foreach (int id in _Graphs.Keys)
                    {
                        _CurrentGraph = id;
                        break;
                    }
                }
            }
            Note("GraphsClose " + graphID);
            return true;
        }

        /// <summary>
        /// The graph list in the engine's text form (comma separated; "ed" ends each graph).
        /// </summary>
        public string GraphsListText()
        {
            lock (_cs)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("ct{0},cu{1}", _Graphs.Count, _CurrentGraph);
                foreach (StandInGraph g in _Graphs.Values)
                {
                    Channel ch = g.Channel;
                    GraphDescription.EType t = ch == null ? GraphDescription.EType.Blank
                        : g.FileName != null ? GraphDescription.EType.File
                        : g.Record != null ? GraphDescription.EType.BackgroundRecord : GraphDescription.EType.DsChannel;
                    sb.AppendFormat(",id{0},tp{1}", g.ID, (int)t);
                    if (ch != null)
                        sb.AppendFormat(",dv{0},si{1},tr{2},nm{3}", ch.m_ID.m_DevID.All, ch.m_ID.m_SID, ch.m_ID.m_TransponderID, ch.m_Caption.Replace(',', ' '));
                    sb.Append(",ed");
                }
                return sb.ToString();
            }
        }

        public override GraphDescriptionList EnAPI_GraphsGetList()
        {
            return JniTextConvertor.JniToGraphDescriptionList(GraphsListText());
        }

        #endregion

        #region recording

        /// <summary>
        /// Starts a recording of what the graph plays: "recordID||file" or "accesserror" when the
        /// clip file cannot be written; null when nothing plays.
        /// </summary>
        public override string EnAPI_Record_ThStart(int graphID, string filename, int durationSecondsOrMinus, int finishAction)
        {
            StandInRecord r;
            lock (_cs)
            {
                StandInGraph g = FindGraph(graphID);
                if (g == null || g.Channel == null || string.IsNullOrEmpty(filename))
                    return null;
                if (g.Record != null)
                    return g.Record.ID + "||" + g.Record.FileName;
                string full = filename;
                if (!System.IO.Path.IsPathRooted(full) && !string.IsNullOrEmpty(RecordPath))
                    full = System.IO.Path.Combine(RecordPath, full);
                if (string.IsNullOrEmpty(System.IO.Path.GetExtension(full)))
                    full += ".ts";
                try
                {
                    string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(full));
                    if (!string.IsNullOrEmpty(dir))
                        System.IO.Directory.CreateDirectory(dir);
                    using (System.IO.File.Create(full)) { }
                }
                catch (Exception e)
                {
                    Note("Record access error " + e.Message);
                    return "accesserror";
                }
                r = new StandInRecord();
                r.ID = _NextRecordID++;
                r.GraphID = g.ID;
                r.FileName = full;
                r.UtcStart = DateTime.UtcNow;
                r.DurationSeconds = durationSecondsOrMinus;
                r.FinishAction = finishAction;
                g.Record = r;
                if (durationSecondsOrMinus > 0)
                {
                    int gid = g.ID, rid = r.ID;
                    r.EndTimer = new System.Threading.Timer(_ => EnAPI_Record_ThStop(gid, rid), null, durationSecondsOrMinus * 1000L, System.Threading.Timeout.Infinite);
                }
            }
            Note("RecordStart " + r.FileName);
            RaiseRecordState(r, BaseEngineCP.ERecordUpdateType.Started);
            return r.ID + "||" + r.FileName;
        }

        /// <summary>
        /// recordID 0 (or below) stops whatever the graph records (the program passes 0: one
        /// recording at a time).
        /// </summary>
        public override void EnAPI_Record_ThStop(int graphID, int recordID)
        {
            StandInRecord r = null;
            lock (_cs)
            {
                foreach (StandInGraph g in _Graphs.Values)
                {
                    if (g.Record == null)
                        continue;
                    if (recordID > 0 ? g.Record.ID == recordID : g == FindGraph(graphID))
                    {
                        r = g.Record;
                        StopRecordLocked(g, false);
                        break;
                    }
                }
            }
            if (r != null)
            {
                Note("RecordStop " + r.FileName);
                RaiseRecordState(r, BaseEngineCP.ERecordUpdateType.Finished);
            }
        }

        void StopRecordLocked(StandInGraph g, bool raise = true)
        {
            StandInRecord r = g.Record;
            if (r == null)
                return;
            g.Record = null;
            if (r.EndTimer != null)
            {
                r.EndTimer.Dispose();
                r.EndTimer = null;
            }
            // the engine ends a recording itself when its graph changes channel or closes
            if (raise)
                RaiseRecordState(r, BaseEngineCP.ERecordUpdateType.RecordStopedFromEngine);
        }

        /// <summary>
        /// The engine tells record starts and ends from its own thread.
        /// </summary>
        void RaiseRecordState(StandInRecord r, BaseEngineCP.ERecordUpdateType t)
        {
            _Events.Post(() => StaticProgEngineEvents.DoUpdateRecordState(r.GraphID, t, r.FileName, (BaseEngineCP.ESchedulerCommand)r.FinishAction));
        }

        /// <summary>
        /// "rn..||pr..||pd..||ex.." and, for a stream with an address, "||,ur" and the address
        /// (the reader takes the address from ",ur" to the end).
        /// </summary>
        public override string EnAPI_Record_GetPossibility(int graphID)
        {
            lock (_cs)
            {
                StandInGraph g = FindGraph(graphID);
                bool playing = g != null && g.IsPlaying;
                string s = string.Format("rn{0}||pr{1}||pd0||exts", g != null && g.Record != null ? 1 : 0, playing ? 1 : 0);
                if (playing && !string.IsNullOrEmpty(g.Channel.m_Url) && g.FileName == null)
                    s += "||,ur" + g.Channel.m_Url;
                return s;
            }
        }

        public override string EnAPI_Record_GetState(int graphID, int recordID)
        {
            lock (_cs)
            {
                foreach (StandInGraph g in _Graphs.Values)
                    if (g.Record != null && (recordID > 0 ? g.Record.ID == recordID : g == FindGraph(graphID)))
                        return g.Record.StateText();
                return null;
            }
        }

        /// <summary>
        /// The recording running now, or null.
        /// </summary>
        public StandInRecord CurrentRecord
        {
            get
            {
                lock (_cs)
                {
                    foreach (StandInGraph g in _Graphs.Values)
                        if (g.Record != null)
                            return g.Record;
                    return null;
                }
            }
        }

        #endregion

        #region devices and codecs

        /// <summary>
        /// The device ID of the DVB-T tuner (a local device: bit 31 clear; sub ID 0, as the TV
        /// sources page takes the sub IDs of network families, e.g. 1, for theirs).
        /// </summary>
        public const uint DvbTunerID = 0x00000001;

        /// <summary>
        /// The device ID of the DVB-S tuner (while satellite channels are on the air).
        /// </summary>
        public const uint SatelliteTunerID = 0x00000002;

        /// <summary>
        /// The device ID of the SAT>IP server (while its channels are on the air): sub ID 11, the
        /// one the TV sources page captions SAT>IP.
        /// </summary>
        public const uint SatIpServerID = 0x000B0003;

        /// <summary>
        /// A DVB-T tuner while terrestrial DVB channels are on the air, a DVB-S tuner while
        /// satellite ones are, a SAT>IP server while its channels are (records "hexID,tuner
        /// type,state,hex caps,DLL name,hex sub ID,name"); no plugins or remote control modules.
        /// </summary>
        public override string EnAPI_Devices_GetList(EDeviceListType typeofList)
        {
            if (typeofList != EDeviceListType.AllDevices && typeofList != EDeviceListType.OnlyStartedDevices)
                return "";
            List<string> l = new List<string>();
            if (Air.HasDvb)
                l.Add(string.Format("{0:X8},{1},{2},0,standin,1,Stand-in DVB-T tuner", DvbTunerID, (int)ETunerTypes.Terrestrial, (int)BaseEngine.DeviceInfo.EState.Started));
            if (Air.HasSatellite)
                l.Add(string.Format("{0:X8},{1},{2},0,standin,2,Stand-in DVB-S tuner", SatelliteTunerID, (int)ETunerTypes.Satellite, (int)BaseEngine.DeviceInfo.EState.Started));
            if (Air.HasSatIp)
                l.Add(string.Format("{0:X8},{1},{2},0,standin,3,Stand-in SAT>IP server", SatIpServerID, (int)ETunerTypes.Satellite, (int)BaseEngine.DeviceInfo.EState.Started));
            return string.Join("||", l);
        }

        /// <summary>
        /// The tuner is always started; other devices do not exist here.
        /// </summary>
        public override bool EnAPI_Devices_StartDevices(string devices)
        {
            StartedDevices = devices ?? "";
            return string.IsNullOrEmpty(devices) || ((Air.HasDvb || Air.HasSatellite || Air.HasSatIp) && devices.Contains("standin"));
        }

        public override string EnAPI_EnumCodecs(string type, Dictionary<string, string> list)
        {
            return "";
        }

        public override bool EnAPI_ShowCodecProperties(bool graph, string caption, string id)
        {
            return false;
        }

        public override bool EnAPI_IsAc3Possible()
        {
            return false;
        }

        #endregion

        #region audio processor

        public override void EnAPI_AP_SetSettings(bool enabled, bool equalizerEnabled, int agcPeriudMS, bool agcFirstPeriud)
        {
            APEnabled = enabled;
            APEqualizerEnabled = equalizerEnabled;
            APAgcPeriodMS = agcPeriudMS;
            APAgcFirstPeriod = agcFirstPeriud;
        }

        public override bool EnAPI_AP_Equalizer_SetBands(int master, int b0, int b1, int b2, int b3, int b4, int b5, int b6, int b7, int b8, int b9)
        {
            EqualizerBands = new int[] { master, b0, b1, b2, b3, b4, b5, b6, b7, b8, b9 };
            return true;
        }

        public override EAPState EnAPI_AP_IsPressent()
        {
            StandInGraph g = CurrentGraph;
            return g != null && g.IsPlaying ? EAPState.Present : EAPState.PresentButWaitChannel;
        }

        public override bool EnAPI_AP_Specter_Enable(bool en)
        {
            SpectrumEnabled = en;
            return true;
        }

        /// <summary>
        /// Nothing is decoded, so the spectrum is flat: count values of "0000".
        /// </summary>
        public override string EnAPI_AP_Specter_GetValues(int count, int max)
        {
            if (!SpectrumEnabled || count <= 0)
                return null;
            return new StringBuilder().Insert(0, "0000", count).ToString();
        }

        #endregion

        #region scanner

        public override bool EnAPI_Scanner_Create(string providerParams, bool blindSearchMode)
        {
            Scanner.Create(providerParams, blindSearchMode);
            Note("Scanner_Create");
            return true;
        }

        public override void EnAPI_Scanner_Destroy()
        {
            Scanner.Destroy();
        }

        public override bool EnAPI_Scanner_ScanTransponder(string url, string chName, string groupName, int freq, int symbolrate, bool isVertPol, long dvbpack_uint32_t, long s2pack_uint32_t)
        {
            Note("Scanner_ScanTransponder " + (string.IsNullOrEmpty(url) ? freq.ToString() : url));
            return Scanner.ScanTransponder(url, chName, groupName, freq, symbolrate, isVertPol, dvbpack_uint32_t, s2pack_uint32_t,
                locked => _ScannerAPI.DoAfterScanTransponder(locked));
        }

        public override string EnAPI_Scanner_GetChannels(int fromIndex)
        {
            return Scanner.GetChannels(fromIndex);
        }

        public override bool EnAPI_Scanner_DoAbort()
        {
            return Scanner.Abort();
        }

        #endregion

        #region teletext

        public override bool EnAPI_Teletext_SetSettings(bool enableParser, int codepage)
        {
            return Teletext.SetSettings(enableParser, codepage);
        }

        public override string EnAPI_Teletext_GetPage(int page, int subpage)
        {
            return Teletext.GetPage(page, subpage);
        }

        public override string EnAPI_Teletext_GetPagesAccessMask()
        {
            return Teletext.GetPagesAccessMask();
        }

        public override string EnAPI_Teletext_GetSubPagesAccessMask(int pagenum)
        {
            return Teletext.GetSubPagesAccessMask(pagenum);
        }

        public override string EnAPI_Teletext_GetState(long numberofupdate)
        {
            return Teletext.GetState(numberofupdate);
        }

        #endregion

        #region platform

        public override void CPP_SaveText(string fname, string text, bool isAppnedOrNew)
        {
            try
            {
                if (isAppnedOrNew)
                    System.IO.File.AppendAllText(fname, text ?? "");
                else
                    System.IO.File.WriteAllText(fname, text ?? "");
            }
            catch (Exception e)
            {
                Note("SaveText error " + e.Message);
            }
        }

        public override string CPP_GetMAC()
        {
            try
            {
                foreach (System.Net.NetworkInformation.NetworkInterface n in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (n.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
                        continue;
                    byte[] a = n.GetPhysicalAddress().GetAddressBytes();
                    if (a.Length == 6)
                        return BitConverter.ToString(a).Replace('-', ':');
                }
            }
            catch
            {
            }
            return "00:00:00:00:00:00";
        }

        #endregion
    }
}
