using System;
using System.Collections.Generic;
using BaseEngine;
using BaseTypes;
using BaseEngineCP;

namespace CPC.Engines
{
    /// <summary>
    /// The current playback: the engine in use, the channel (or URL or file) it plays, and the
    /// questions the UI asks about it. SetCurrentChannel is the one way to change what plays.
    /// </summary>
    public static class Main
    {
        public delegate void OnSetChannelHandler(Channel ch, bool forceShowChannelInfo);

        /// <summary>
        /// Raised on the UI thread after every SetCurrentChannel, with the new channel (null
        /// after a stop).
        /// </summary>
        public static event OnSetChannelHandler OnSetChannel;

        public delegate void OnVideoVideoRequestHandler(EPlaybackMode mode, bool notChangeUI);

        /// <summary>
        /// Raised on the UI thread before OnSetChannel: the UI shows the panel of what plays now
        /// (TV or radio, channel or file; None after a stop). The UI's main manager takes it
        /// (UIC.UIManager.MainUIManager.Main_OnVideoVideoRequest).
        /// </summary>
        public static event OnVideoVideoRequestHandler OnVideoVideoRequest;

        /// <summary>
        /// The engine in use, or null before the first playback.
        /// </summary>
        public static BaseXtvEngine Engine = null;

        /// <summary>
        /// The kind of the engine in use.
        /// </summary>
        public static EPlaybackEngineType EngineMode = EPlaybackEngineType.None;

        /// <summary>
        /// The video window of the host (zoom, ratio, letterbox); null when the host has none.
        /// </summary>
        public static IVideoWindow g_IVideoWindow = null;

        static Main()
        {
            // GraphPlaybackInfo.UpdateStaticByTimer reads the state of the current graph through
            // this; a failed read keeps the last state.
            GraphPlaybackInfo.g_CurrentGraphInfoReader = () =>
            {
                BaseXtvGraph g = GetCurrentGraph();
                if (g == null)
                    return null;
                return g.XtvGraph_GetGraphPlaybackInfo(false) ?? GraphPlaybackInfo.LastVaule;
            };
        }

        static SetChannelParams _CurrentParams = null;
        static SetChannelParams _LastNotStopedParams = null;
        static Channel _CurrentChannel = null;
        static string _PlaybackFileName = null;

        /// <summary>
        /// The host's video panel of the player (set by the host when its panel connects).
        /// </summary>
        static IVideoPanelOfPlayer _VideoPanelOfPlayer = null;

        public static void SetVideoPanelInterface(IVideoPanelOfPlayer ipi)
        {
            _VideoPanelOfPlayer = ipi;
            BaseXtvGraph g = GetCurrentGraph();
            if (g != null)
                g.XtvGraph_SetVideoPanelInterface(ipi);
        }

        /// <summary>
        /// A URL made safe as a field of the engine's "||" text protocol (see
        /// EngineWrapper.ProgEngine.Helper.Fix).
        /// </summary>
        public static string Fix(string url)
        {
            return EngineWrapper.ProgEngine.Helper.Fix(url);
        }

        public static Channel GetCurrentChannel()
        {
            return _CurrentChannel;
        }

        /// <summary>
        /// What plays now; null while stopped.
        /// </summary>
        public static SetChannelParams GetCurrentPlaybackParams()
        {
            return _CurrentParams;
        }

        /// <summary>
        /// What played last before a stop (or plays now); null when nothing played yet.
        /// </summary>
        public static SetChannelParams GetLastNotStopedPlaybackParams()
        {
            return _LastNotStopedParams;
        }

        /// <summary>
        /// The file played by a speed test or file playback; null for channels.
        /// </summary>
        public static string GetPlaybackFileName()
        {
            return _PlaybackFileName;
        }

        public static BaseXtvGraph GetCurrentGraph()
        {
            BaseXtvEngine en = Engine;
            return en == null ? null : en.Engine_GetCurrentGraph();
        }

        /// <summary>
        /// Connection state of the current graph; null without an engine.
        /// </summary>
        public static PlaybackState GetCurrentState()
        {
            BaseXtvGraph g = GetCurrentGraph();
            return g == null ? null : g.Status;
        }

        public static bool IsAnyPlayback()
        {
            return _CurrentParams != null && _CurrentParams.IsPlayback;
        }

        /// <summary>
        /// True while any graph records.
        /// </summary>
        public static bool IsAnyRecords()
        {
            BaseXtvGraph g = GetCurrentGraph();
            return g != null && g.IsAnyRecordingInGraph() != null;
        }

        /// <summary>
        /// The current playback goes to an external player (the app shows no video itself).
        /// </summary>
        public static bool IsExternalPlayer
        {
            get
            {
                return EngineMode == EPlaybackEngineType.ExternalPlayer || EngineMode == EPlaybackEngineType.ExternalPlayerPlus
                    || EngineMode == EPlaybackEngineType.ExternalPlayerAfterBack;
            }
        }

        /// <summary>
        /// The native engine is the engine in use.
        /// </summary>
        public static bool IsProgEngineWorking
        {
            get { return Engine != null && EngineMode == EPlaybackEngineType.MeldaTraEngine; }
        }

        /// <summary>
        /// The video is shown inside the app (not on a Chromecast or in an external player).
        /// </summary>
        public static bool IsVideoInApp
        {
            get
            {
                return IsAnyPlayback() && !IsExternalPlayer && EngineMode != EPlaybackEngineType.Chromecast
                    && EngineMode != EPlaybackEngineType.ChromecastPlus;
            }
        }

        public static bool Engine_IsAudioSwitchPossible()
        {
            BaseXtvEngine en = Engine;
            return en != null && en.Engine_IsAudioSwitchPossible();
        }

        public static bool Engine_IsSubtitlesPossible()
        {
            BaseXtvEngine en = Engine;
            return en != null && en.Engine_IsSubtitlesPossible();
        }

        /// <summary>
        /// The ratio the engine found in the video; Ratio.Unknow() without a graph.
        /// </summary>
        public static Ratio CurrentGraph_GetAutoRatio()
        {
            BaseXtvGraph g = GetCurrentGraph();
            return g == null ? Ratio.Unknow() : g.XtvGraph_GetRatio();
        }

        public static MediaProperties CurrentGraph_GetMediaInfo()
        {
            BaseXtvGraph g = GetCurrentGraph();
            return g == null ? null : g.XtvGraph_GetMediaInfo();
        }

        /// <summary>
        /// Audio streams of the current playback with the index of the playing one in current
        /// (-1 when none); an empty list without a graph.
        /// </summary>
        public static List<ProgDvbCommon.AudioTypes.Item> CurrentGraph_GetAudioStreams(out int current)
        {
            current = -1;
            BaseXtvGraph g = GetCurrentGraph();
            if (g == null)
                return new List<ProgDvbCommon.AudioTypes.Item>();
            return g.XtvGraph_GetAudioStreams(out current);
        }

        /// <summary>
        /// Subtitle streams of the current playback with the index of the shown one in current
        /// (-1 when none); an empty list without a graph.
        /// </summary>
        public static List<ProgDvbCommon.AudioTypes.Item> CurrentGraph_GetSubtitles(out int current)
        {
            current = -1;
            BaseXtvGraph g = GetCurrentGraph();
            if (g == null)
                return new List<ProgDvbCommon.AudioTypes.Item>();
            return g.XtvGraph_GetSubtitles(out current);
        }

        /// <summary>
        /// The equalizer of the current playback, or null; isPossibleNow tells whether it can be
        /// used at this moment.
        /// </summary>
        public static IEqualizerImplementation GetEqualizer(bool force, out bool isPossibleNow)
        {
            isPossibleNow = false;
            BaseXtvGraph g = GetCurrentGraph();
            return g == null ? null : g.XtvGraph_GetEqualizer(force, out isPossibleNow);
        }

        /// <summary>
        /// Changes what plays: stop, a channel, a URL or a file.
        /// </summary>
        public static void SetCurrentChannel(SetChannelParams p)
        {
            ICpcEnginesManagerOwner owner = CpcEnginesManager.Owner;
            if (p == null || !p.IsPlayback)
            {
                // a recording runs in the graph: stopping it would stop the recording too
                if (IsAnyRecords())
                {
                    if (owner != null)
                        owner.Dlg_ImpossibleInRecord();
                    return;
                }
                BaseXtvEngine en = Engine;
                if (en != null)
                    en.Engine_SetChannel(null, null, EChannelPlaybackModeTag.Auto);
                _CurrentParams = null;
                _CurrentChannel = null;
                _PlaybackFileName = null;
                CrossPlatformCpp.ChannelTime.OnChangeChannel(DateTime.MinValue);
                AfterSetChannel(null, null, false);
                return;
            }

            if (p.Opeation == SetChannelParams.EOpeation.SpeedTestFile)
            {
                CreatePlaybackWayEngineIfNeedHelper(EPlaybackEngineType.MeldaTraEngine);
                Channel chf = null;
                if (Engine == null || !Engine.Engine_PlaybackFile(p.FileName, true, ref chf))
                {
                    if (owner != null)
                        owner.Dlg_PlaybackError(p.FileName);
                    return;
                }
                BaseXtvGraph gf = GetCurrentGraph();
                if (gf != null)
                    gf.Status.IsFile = true;
                _CurrentParams = p;
                _LastNotStopedParams = p;
                _CurrentChannel = chf;
                _PlaybackFileName = p.FileName;
                CrossPlatformCpp.ChannelTime.OnChangeChannel(DateTime.MinValue);
                AfterSetChannel(chf, p.FileName, p.bForceShowChannelInfo);
                return;
            }

            Channel ch = p.Channel;
            if (ch == null)
                return;
            Providers.Provider prov = Providers.ProvidersManager._m.FindProviderForDeviceID(ch.m_ID.m_DevID);
            if (prov == null)
            {
                Log.WriteLine("SetCurrentChannel: no source for " + ch.m_Caption);
                if (owner != null)
                    owner.Dlg_NoSource();
                return;
            }

            EChannelPlaybackModeTag tag = PlaybackEnginesManager.GetChannelPlaybackTag(ch, p.ForcePlaybackWay);
            CreatePlaybackWayEngineIfNeed(ch.m_ID.m_DevID, ch, tag);
            if (Engine == null)
                return;

            ProviderParams pp = prov.ProviderParams == null ? new ProviderParams() : prov.ProviderParams.Clone();
            Channel chEngine = ch;
            // an archive position: the channel's catch-up address for that time
            if (p.utcTime != DateTime.MinValue && ch.m_CatchupType != ECatchupType.TypeNone)
            {
                chEngine = ch.CloneMe();
                chEngine.m_Url = Providers.IPTV.CatchupUrlGenerator.Gen(ch.m_Url, ch, ch.m_CatchupType, p.utcTime);
            }
            bool ok;
            // a provider whose stream address is asked from its service hands it to the engine
            // when it comes (ProgDvbEngine.IGetUrlBaseCommandResult_OnFinish); it asks with the
            // channel's own address and makes the archive address itself
            if (prov.UpdateDynamicUrlBeforeOpenChannel(new Providers.OTTBase.GetUrlBaseParams(ch, p.utcTime, (int)p.ForcePlaybackWay), Engine as Providers.OTTBase.IGetUrlBaseCommandResult, false))
                ok = true;
            else
            {
                ok = Engine.Engine_SetChannel(chEngine, pp, tag);
                if (!ok)
                {
                    // the engine is gone: a new one gets one more try
                    Log.WriteLine("SetCurrentChannel: engine refused, restart it");
                    EPlaybackEngineType mode = EngineMode;
                    CreatePlaybackWayEngineIfNeedHelper(EPlaybackEngineType.None);
                    CreatePlaybackWayEngineIfNeedHelper(mode);
                    if (Engine != null)
                        ok = Engine.Engine_SetChannel(chEngine, pp, tag);
                }
            }
            if (!ok)
            {
                if (owner != null)
                    owner.Dlg_PlaybackError(string.IsNullOrEmpty(ch.m_Url) ? ch.m_Caption : ch.m_Url);
                return;
            }

            _CurrentParams = p;
            _LastNotStopedParams = p;
            _CurrentChannel = ch;
            _PlaybackFileName = null;
            // the channel clock runs at the archive time (live: now)
            CrossPlatformCpp.ChannelTime.OnChangeChannel(p.utcTime);

            string listID = "";
            if (ChList.ChannelList._m != null)
            {
                ChList.ChannelTree tree = p.Node == null ? null : p.Node.ParentChannelTree;
                // a match of the search at the lists' root is a node of the search's merged copy
                // (no list ID): its Source is the node of the list it came from
                if (ChList.ChannelList.GetListID(tree) == "" && p.Node != null && p.Node.Source is ChList.Node)
                    tree = ((ChList.Node)p.Node.Source).ParentChannelTree;
                listID = ChList.ChannelList.GetListID(tree ?? ChList.ChannelList._m.GetCurrentTree());
            }
            if (owner != null && owner.GetIsChannelsHistory())
                ProgDvbCommon.ChannelsHistory._m.Add(ch, listID);
            // a channel of the list counts a click for the most popular list; the remote's
            // channel up/down go on from it
            if (p.Node != null && p.Node.Channel != null)
            {
                CPC.UI.RemoteControlPosition.SetNode(p.Node, CPC.UI.UIChList.State.IsAllChannels);
                p.Node.Channel.m_ChCounter++;
                ChList.MostPoularTreeView.stAfterChannelClick(p.Node.Channel);
            }
            AfterSetChannel(ch, null, p.bForceShowChannelInfo);
        }

        static void AfterSetChannel(Channel ch, string fname, bool forceShowChannelInfo)
        {
            OnVideoVideoRequestHandler vr = OnVideoVideoRequest;
            if (vr != null)
            {
                bool radio = ch != null && ch.GetChannelType() == EChannelType.Radio;
                EPlaybackMode mode = ch == null ? EPlaybackMode.None
                    : fname != null ? (radio ? EPlaybackMode.RadioFile : EPlaybackMode.TvFile)
                    : (radio ? EPlaybackMode.RadioChannel : EPlaybackMode.TVChannel);
                vr(mode, false);
            }
            if (g_IVideoWindow != null)
                g_IVideoWindow.IVideoWindow_OnSetChannel(ch);
            if (CpcEnginesManager.Owner != null)
                CpcEnginesManager.Owner.IAppMainWindow_SetAppCaption(ch, fname);
            if (ch != null)
                Audio._m.UpdateVolume();
            OnSetChannelHandler ev = OnSetChannel;
            if (ev != null)
                ev(ch, forceShowChannelInfo);
        }

        /// <summary>
        /// Makes sure the engine in use can play with that playback way (the device and channel
        /// tell which); replaces the engine when it cannot.
        /// </summary>
        public static void CreatePlaybackWayEngineIfNeed(DeviceID devID, Channel chOrNull, EChannelPlaybackModeTag tag)
        {
            EPlaybackEngineType way = EPlaybackEngineType.MeldaTraEngine;
            switch (tag)
            {
                case EChannelPlaybackModeTag.External:
                case EChannelPlaybackModeTag.MxPlayerFree:
                case EChannelPlaybackModeTag.MxPlayerPro:
                    way = EnginesSettings.bUseEngineForExternalPlayer ? EPlaybackEngineType.ExternalPlayerPlus : EPlaybackEngineType.ExternalPlayer;
                    break;
                case EChannelPlaybackModeTag.Chromecast:
                    way = EPlaybackEngineType.Chromecast;
                    break;
                case EChannelPlaybackModeTag.ExoPlayer:
                case EChannelPlaybackModeTag.ExoplayerEngine:
                    way = EPlaybackEngineType.UiExoPlayer;
                    break;
                case EChannelPlaybackModeTag.Auto:
                    // a stream address may go to the player the options choose; tuners always
                    // need the native engine
                    if (devID.IsNetDevice || (chOrNull != null && !string.IsNullOrEmpty(chOrNull.m_Url)))
                    {
                        switch (EnginesSettings.UsedEngine)
                        {
                            case EnginesSettings.EEngine.MediaPlayer:
                                way = EPlaybackEngineType.MediaPlayer;
                                break;
                            case EnginesSettings.EEngine.ExoPlayer:
                                way = EPlaybackEngineType.UiExoPlayer;
                                break;
                            case EnginesSettings.EEngine.ExternalPlayer:
                                way = EPlaybackEngineType.ExternalPlayer;
                                break;
                        }
                    }
                    break;
            }
            CreatePlaybackWayEngineIfNeedHelper(way);
        }

        /// <summary>
        /// Makes the engine in use one of that kind: a running engine of another kind is stopped
        /// and a new one created through CpcEnginesManager; None only stops the engine.
        /// </summary>
        public static void CreatePlaybackWayEngineIfNeedHelper(EPlaybackEngineType way)
        {
            if (Engine != null && EngineMode == way)
                return;
            BaseXtvEngine old = Engine;
            if (old != null)
            {
                BaseXtvGraph og = old.Engine_GetCurrentGraph();
                if (og != null)
                    og.XtvGraph_SetVideoPanelInterface(null);
                old.Engine_Stop();
                Engine = null;
                EngineMode = EPlaybackEngineType.None;
                // what played went with the engine
                _CurrentParams = null;
                _CurrentChannel = null;
                _PlaybackFileName = null;
            }
            if (way == EPlaybackEngineType.None)
                return;
            string err = "";
            BaseXtvEngine en = CpcEnginesManager.CreateEngine(way, ref err);
            if (en == null)
            {
                if (CpcEnginesManager.Owner != null && !string.IsNullOrEmpty(err))
                    CpcEnginesManager.Owner.Dlg_ErrorText(err);
                return;
            }
            Engine = en;
            EngineMode = way;
            BaseXtvGraph g = en.Engine_GetCurrentGraph();
            if (g != null && _VideoPanelOfPlayer != null)
                g.XtvGraph_SetVideoPanelInterface(_VideoPanelOfPlayer);
        }

        /// <summary>
        /// Plays another stream (sub channel) of the current channel.
        /// </summary>
        public static void SwitchSubChannel(ushort subChannelID, bool permanent)
        {
            Channel cur = _CurrentChannel;
            SetChannelParams p = _CurrentParams;
            if (cur == null || p == null || p.Channel == null)
                return;
            SetChannelParams np = p.Clone();
            np.Channel = p.Channel.CloneMe();
            np.Channel.m_SubChannelID = subChannelID;
            if (permanent && ChList.ChannelList._m != null)
            {
                Channel listCh = ChList.ChannelList._m.FindChannel(cur.m_ID);
                if (listCh != null)
                {
                    listCh.m_SubChannelID = subChannelID;
                    ChList.ChannelList._m.TryQuickChannelSave(listCh, listCh.m_ID);
                }
            }
            SetCurrentChannel(np);
        }

        /// <summary>
        /// The engine parsed the stream tables of the playing channel: chNew is the channel with
        /// the found streams (from ProgDvbCommon.Functions.UpdateOldChannelAfterPmtScan).
        /// </summary>
        public static void UpdateCurrentChannelAfterPmtParse(Channel engineChannel, Channel chNew)
        {
            Channel cur = _CurrentChannel;
            if (cur == null || chNew == null || cur.m_ID.CompareIDes(chNew.m_ID) != 0)
                return;
            _CurrentChannel = chNew;
            if (_CurrentParams != null && _CurrentParams.Channel == cur)
                _CurrentParams.Channel = chNew;
            if (_LastNotStopedParams != null && _LastNotStopedParams.Channel == cur)
                _LastNotStopedParams.Channel = chNew;
            if (ChList.ChannelList._m != null && !IsSameStreams(cur, chNew))
            {
                Channel listCh = ChList.ChannelList._m.FindChannel(chNew.m_ID);
                if (listCh != null)
                    ChList.ChannelList._m.TryQuickChannelSave(chNew.CloneMe(), listCh.m_ID);
            }
            OnSetChannelHandler ev = OnSetChannel;
            if (ev != null)
                ev(chNew, false);
        }

        static bool IsSameStreams(Channel a, Channel b)
        {
            if (a.m_VideoPID != b.m_VideoPID || a.m_PCR_PID != b.m_PCR_PID || a.m_PMT_PID != b.m_PMT_PID)
                return false;
            int na = a.m_LngStreams == null ? 0 : a.m_LngStreams.Length;
            int nb = b.m_LngStreams == null ? 0 : b.m_LngStreams.Length;
            if (na != nb)
                return false;
            for (int i = 0; i < na; i++)
            {
                if (a.m_LngStreams[i].m_Pid != b.m_LngStreams[i].m_Pid || a.m_LngStreams[i].m_StreamType != b.m_LngStreams[i].m_StreamType)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the host's video panel to recreate its surface (a player changed).
        /// </summary>
        public static void DoRequestRecreateOfSurface()
        {
            IVideoPanelOfPlayer vp = _VideoPanelOfPlayer;
            if (vp != null)
                vp.IVideoPanelOfPlayer_RequestRecreateOfSurface();
        }

        /// <summary>
        /// The surface the host's video panel shows the video in; null without a panel.
        /// </summary>
        public static MySurfaceWrapper RequestSendOfSurface()
        {
            IVideoPanelOfPlayer vp = _VideoPanelOfPlayer;
            return vp == null ? null : vp.IVideoPanelOfPlayer_RequestResendOfSurface();
        }
    }
}
