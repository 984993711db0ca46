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
            // FILL: the heart of playback, called on the UI thread by the channel actions
            // (Stop.cs, ChannelChange.cs through FastSetChannelFilter, AndroidBackApiImplementation
            // Stop/RefreshCurrentChannel), the channel list (UIChannelTree.cs, ChannelListPageModel),
            // the menus (GenChannelContextMenu, GenMenuItems), PopupOpenUrlDlg.cs:60 (PlaybackAnyUrl),
            // DebugOptions.cs:191 (ForSpeedPlayback), PelroFenCustom.cs:127/504, ScanerPage,
            // ProgDvbEngineGraph.cs:483 (stop after a speed test), MainUIManager, LeftMenuPanelManager.
            // Expected:
            //  - p == null or p.Opeation == Stop: refuse while recording (CpcEnginesManager.Owner
            //    .Dlg_ImpossibleInRecord(), nothing changes); else Engine.Engine_SetChannel(null, null,
            //    Auto) so the engine stops, clear _CurrentParams/_CurrentChannel/_PlaybackFileName.
            //  - Channel / Url: make sure an engine exists for the channel's playback way
            //    (CreatePlaybackWayEngineIfNeed(ch.m_ID.m_DevID, ch, PlaybackEnginesManager.
            //    GetChannelPlaybackTag(ch, Auto))); find the provider of the channel
            //    (Providers.ProvidersManager._m.FindProviderForDeviceID(ch.m_ID.m_DevID)); no provider
            //    for a list channel -> Owner.Dlg_NoSource(); take a clone of its ProviderParams
            //    (archive: p.utcTime != MinValue goes to the provider's archive URL); call
            //    Engine.Engine_SetChannel(ch, pp, (EChannelPlaybackModeTag)ch.m_PlaybackTag); a false
            //    return means the engine is gone: recreate it once and retry.
            //  - SpeedTestFile: Engine.Engine_PlaybackFile(p.FileName, true, ref ch); on false
            //    Owner.Dlg_PlaybackError(p.FileName); the state's IsFile is set.
            //  - on success: _CurrentParams = p, _LastNotStopedParams = p, _CurrentChannel = the
            //    played channel, the history gets it when Owner.GetIsChannelsHistory()
            //    (ProgDvbCommon.ChannelsHistory._m.Add(ch, ChList.ChannelList.GetListID(the tree of
            //    p's node, else ChannelList._m.GetCurrentTree()))), g_IVideoWindow.IVideoWindow_OnSetChannel(ch), the window
            //    caption (Owner.IAppMainWindow_SetAppCaption), Audio._m.UpdateVolume(), and last
            //    OnSetChannel(ch, p.bForceShowChannelInfo) (also after a stop, with null).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Makes sure the engine in use can play with that playback way (the device and channel
        /// tell which); replaces the engine when it cannot.
        /// </summary>
        public static void CreatePlaybackWayEngineIfNeed(DeviceID devID, Channel chOrNull, EChannelPlaybackModeTag tag)
        {
            // FILL: callers TvSourcesSettingsPage.cs:42 (Windows: (DeviceID.Empty(), null,
            // ToMinimal) so the native engine runs for the device list) and SetCurrentChannel.
            // Map the tag to an engine kind: Auto/NetworkProgEngine/FFmpegTV/MediaPlayer/
            // AndroidMediaPlayer/AMLCodec/MediaPlayerPlus(2)/ExternalPlayerPlus/ChromecastPlus/ToMinimal
            // -> MeldaTraEngine (the native engine handles these ways, chromecast plus via its
            // Chromecast flag), External/MxPlayer* -> ExternalPlayer (or ExternalPlayerPlus when
            // EnginesSettings.bUseEngineForExternalPlayer), Chromecast -> Chromecast, ExoPlayer ->
            // UiExoPlayer; Auto on a device the options give to another engine follows
            // EnginesSettings.UsedEngine (MediaPlayer -> MediaPlayer, ExoPlayer -> UiExoPlayer,
            // ExternalPlayer -> ExternalPlayer). Then CreatePlaybackWayEngineIfNeedHelper(kind).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Makes the engine in use one of that kind: a running engine of another kind is stopped
        /// and a new one created through CpcEnginesManager.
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
            }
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
            // FILL: callers GenChannelContextMenu.cs:1419 (stream menu, permanent true) and
            // PopupStreamsSelectionDlg.cs:58. The stream IDs come from ProgDvbCommon.MultiLink
            // .GetListForMenu (the channel's m_AdditionLinks / sub channels). Set the current
            // channel's m_SubChannelID to subChannelID (on the list copy too, saved with
            // ChList.ChannelList._m.TryQuickChannelSave when permanent) and play the channel again
            // through SetCurrentChannel with the current params.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// The engine parsed the stream tables of the playing channel: chNew is the channel with
        /// the found streams (from ProgDvbCommon.Functions.UpdateOldChannelAfterPmtScan).
        /// </summary>
        public static void UpdateCurrentChannelAfterPmtParse(Channel engineChannel, Channel chNew)
        {
            // FILL: caller ProgDvbEngineGraph.cs:440 (UI thread). When chNew is still the current
            // channel (same m_ID), replace _CurrentChannel by chNew (and the channel in
            // _CurrentParams), update the list copy through ChList.ChannelList._m.TryQuickChannelSave
            // when the PIDs/streams changed, and raise OnSetChannel(chNew, false) so the OSD and the
            // channel list show the new streams.
            throw new System.NotImplementedException("FILL");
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
