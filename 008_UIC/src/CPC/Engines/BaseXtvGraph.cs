using System;
using System.Collections.Generic;
using BaseEngine;
using BaseTypes;
using GraphPlaybackInfo = BaseEngineCP.GraphPlaybackInfo;

namespace CPC.Engines
{
    /// <summary>
    /// One playback graph of an engine: its number in the engine, its connection state, the
    /// manual recording running in it, and what a concrete engine graph does (record, timeshift,
    /// streams, ratio, volume, equalizer, spectrum).
    /// </summary>
    public abstract class BaseXtvGraph
    {
        private int _GraphID;

        /// <summary>
        /// Connection state of the graph (never null).
        /// </summary>
        public PlaybackState Status;

        /// <summary>
        /// The recording started by hand (the record action), or null.
        /// </summary>
        public RecordProcessID m_ManualRecordProcessID = null;

        /// <summary>
        /// Set while a channel is being switched: state reads from the engine are skipped then and
        /// the cached MediaProperties stand for the media info.
        /// </summary>
        public bool bSkipStateUpdateInSetChannelTime = false;

        /// <summary>
        /// Media info cached at the last channel switch.
        /// </summary>
        public MediaProperties MediaProperties = null;

        public BaseXtvGraph(int graphID)
        {
            _GraphID = graphID;
            Status = new PlaybackState(new GraphID(graphID));
        }

        public int GetID()
        {
            return _GraphID;
        }

        /// <summary>
        /// The engine gives the graph its number when a channel is set.
        /// </summary>
        public void XtvSetGraphID(int id)
        {
            _GraphID = id;
            Status.GraphID = new GraphID(id);
        }

        /// <summary>
        /// The recording running in this graph (the manual one when it was started by hand); null
        /// when the engine reports no recording.
        /// </summary>
        public RecordProcessID IsAnyRecordingInGraph()
        {
            RecordPossibility rp = GetRecordPossibility();
            if (rp == null || !rp.m_bIsRecodingNow)
                return null;
            if (m_ManualRecordProcessID != null)
                return m_ManualRecordProcessID;
            // the engine records one clip at a time, so a handle of the graph stands for it
            return new UIC.Engines.XtvRecordProcessID(this);
        }

        /// <summary>
        /// Called before the engine is asked to play a channel: the state is reset and state reads
        /// pause until XtvGraph_AfterSetChannel.
        /// </summary>
        public virtual void XtvGraph_BeforeSetChannel(Channel ch, ProviderParams pp)
        {
            bSkipStateUpdateInSetChannelTime = true;
            MediaProperties = null;
            Status.ResetStatus(new GraphID(_GraphID));
            Status.IsFile = false;
        }

        public virtual void XtvGraph_AfterSetChannel()
        {
            bSkipStateUpdateInSetChannelTime = false;
        }

        public abstract bool Close();
        public abstract bool Select();
        public abstract RecordPossibility GetRecordPossibility();

        /// <summary>
        /// Starts a recording that ends at utcEndOfClip (default value: no end); finalAction is a
        /// BaseEngineCP.ESchedulerCommand run when it ends. Null when the engine refused.
        /// </summary>
        public abstract RecordProcessID StartRecord(string name, DateTime utcEndOfClip, int finalAction, ref ERecordResult result);
        public abstract RecordProcessID StartRecord(string name, ref ERecordResult result);

        public abstract BaseXtvEngine XtvGraph_GetEngine();
        public abstract bool XtvGraph_Pause();

        /// <summary>
        /// Moves the timeshift position by delta; generation is the timeshift generation the
        /// delta was computed for.
        /// </summary>
        public abstract bool XtvGraph_NavChangePosition(TimeSpan delta, int generation);
        public abstract void XtvGraph_UpdateTimeShiftStatus(TimeShiftStatus tss);
        public abstract MediaProperties XtvGraph_GetMediaInfo();
        public abstract Ratio XtvGraph_GetRatio();
        public abstract void XtvGraph_SetVideoPanelInterface(IVideoPanelOfPlayer ipi);
        public abstract void XtvGraph_SetVolume(float volumeLog, float volumeLine);
        public abstract IEqualizerImplementation XtvGraph_GetEqualizer(bool force, out bool isPossibleNow);
        public abstract List<ProgDvbCommon.AudioTypes.Item> XtvGraph_GetAudioStreams(out int current);
        public abstract List<ProgDvbCommon.AudioTypes.Item> XtvGraph_GetSubtitles(out int current);
        public abstract bool XtvGraph_SetSubtitlesTrack(ProgDvbCommon.AudioTypes.Item item);
        public abstract bool XtvGraph_SetAudioTrack(ProgDvbCommon.AudioTypes.Item item);
        public abstract GraphPlaybackInfo XtvGraph_GetGraphPlaybackInfo(bool force);
        public abstract SubChannelsUrlCollection XtvGraph_GetSubChannels(DeviceID devID);
        public abstract bool AP_Specter_Enable(bool en);
        public abstract int[] AP_Specter_GetValues(int count, int max);
    }
}
