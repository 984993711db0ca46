using System;
using BaseEngine;
using BaseTypes;

namespace CPC.Engines
{
    /// <summary>
    /// The timeshift of the current playback, joining the engine's local buffer and the
    /// provider's archive: its window (begin, end), the view position and the seeks in it.
    /// </summary>
    public class HybridTimeShift
    {
        public static HybridTimeShift _m = new HybridTimeShift();

        public delegate void AfterTimeShiftStateChangedHandler(int generation);
        /// <summary>
        /// Raised (on any thread) when the window or position changed, with the timeshift
        /// generation of the change.
        /// </summary>
        public event AfterTimeShiftStateChangedHandler AfterTimeShiftStateChanged;

        protected void DoAfterTimeShiftStateChanged(int generation)
        {
            AfterTimeShiftStateChangedHandler ev = AfterTimeShiftStateChanged;
            if (ev != null)
                ev(generation);
        }

        /// <summary>
        /// The engine's timeshift state of the current graph (view time now when there is none).
        /// </summary>
        TimeShiftStatus GetStatus()
        {
            TimeShiftStatus tss = new TimeShiftStatus();
            BaseXtvGraph g = Main.GetCurrentGraph();
            if (g != null)
                g.XtvGraph_UpdateTimeShiftStatus(tss);
            else
                tss.m_UtcViewTime = DateTime.UtcNow;
            return tss;
        }

        /// <summary>
        /// Timeshift can be used now: it is on in the options and something plays.
        /// </summary>
        public bool Enabled
        {
            get { return EnginesSettings.TimeShiftMode != EnginesSettings.ETimeshiftMode.Disabled && Main.IsAnyPlayback(); }
        }

        /// <summary>
        /// A file plays: its whole length is the window.
        /// </summary>
        public bool IsFile2
        {
            get
            {
                PlaybackState st = Main.GetCurrentState();
                return st != null && st.IsFile;
            }
        }

        public DateTime UtcBeginTime
        {
            get { return GetStatus().m_UtcBeginTime; }
        }

        public DateTime UtcEndTime
        {
            get { return GetStatus().m_UtcEndTime; }
        }

        public DateTime UtcViewTime
        {
            get { return GetStatus().m_UtcViewTime; }
        }

        /// <summary>
        /// How full the local buffer is, in percent.
        /// </summary>
        public float BufferUsedInPecent
        {
            get { return GetStatus().m_BufferUsedPercent; }
        }

        /// <summary>
        /// The earliest time one can go back to: the start of the provider's archive of the
        /// channel when it has one, else the begin of the local buffer.
        /// </summary>
        public DateTime ProviderBufferStartOrBegin
        {
            get
            {
                // FILL: callers UIC.TimeShiftTrackBarModel.cs:286,370 (the left limit of a step or
                // drag back). For a channel with an archive (Main.GetCurrentChannel().
                // ArchiveRecordTime > 0, provider found by Providers.ProvidersManager._m.
                // FindProviderForDeviceID) the limit is the archive start: the provider's
                // GetArchiveBounds(channel, ..., ref begin, ref end) begin, or
                // CrossPlatformCpp.ChannelTime.UtcNow() - ArchiveRecordTime; else UtcBeginTime.
                throw new System.NotImplementedException("FILL");
            }
        }

        /// <summary>
        /// Moves the view to utcTime. generation is the timeshift generation the caller expects
        /// after the move; true when the engine took the seek.
        /// </summary>
        public bool NavChangePosition(DateTime utcTime, int generation)
        {
            // FILL: callers UIC.TimeShiftTrackBarModel.cs:537,601 (end of a drag or of key
            // stepping). Inside the local buffer (UtcBeginTime..UtcEndTime): graph.
            // XtvGraph_NavChangePosition(utcTime - UtcViewTime, generation). Before the local buffer
            // on a channel with a provider archive: play the archive from utcTime
            // (Main.GetCurrentPlaybackParams() clone with utcTime set, Main.SetCurrentChannel).
            // After now: back to live (utcTime = MinValue through SetCurrentChannel when in the
            // archive, else a seek to UtcEndTime). On success DoAfterTimeShiftStateChanged(generation)
            // and return true; false when nothing plays or the engine refuses.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Pauses or resumes the current playback (the pause action).
        /// </summary>
        public void Pause()
        {
            // FILL: caller Actions/Pause.cs:61 (only when Enabled). The graph pauses through
            // XtvGraph_Pause() (the engine keeps recording into the timeshift buffer, so resuming
            // continues from the paused position); for a paused archive playback resume replays the
            // archive from the view time. Raise DoAfterTimeShiftStateChanged with the current
            // generation so the timeshift bar updates.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Resets the timeshift to the options (UIOptions.LoadSettingsIfFirstTime calls it after
        /// the engine settings are read).
        /// </summary>
        public void SetDefaultSettings()
        {
            HybridTimeShiftCommon.m_TimeshiftStep = TimeSpan.FromSeconds(10);
            DoAfterTimeShiftStateChanged(-1);
        }
    }
}
