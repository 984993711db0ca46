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
                DateTime begin = UtcBeginTime;
                DateTime archBegin;
                if (GetArchiveBegin(out archBegin) && (begin == DateTime.MinValue || archBegin < begin))
                    return archBegin;
                return begin;
            }
        }

        /// <summary>
        /// The start of the provider's archive of the current channel; false when it has none.
        /// </summary>
        bool GetArchiveBegin(out DateTime utcBegin)
        {
            utcBegin = DateTime.MinValue;
            Channel ch = Main.GetCurrentChannel();
            if (ch == null || ch.ArchiveRecordTime <= TimeSpan.Zero)
                return false;
            Providers.Provider prov = Providers.ProvidersManager._m.FindProviderForDeviceID(ch.m_ID.m_DevID);
            DateTime end = DateTime.MinValue;
            if (prov != null && prov.GetArchiveBounds(ch, EPG.EpgInstance.MainStorage.CurrentEpgChannel, ref utcBegin, ref end))
                return true;
            TimeSpan t = ch.ArchiveRecordTime;
            if (t > TimeSpan.FromDays(365))
                t = TimeSpan.FromDays(365);
            utcBegin = DateTime.UtcNow - t;
            return true;
        }

        bool IsInArchive(DateTime utcTime)
        {
            DateTime b;
            return GetArchiveBegin(out b) && utcTime >= b;
        }

        /// <summary>
        /// Moves the view to utcTime. generation is the timeshift generation the caller expects
        /// after the move; true when the engine took the seek.
        /// </summary>
        public bool NavChangePosition(DateTime utcTime, int generation)
        {
            BaseXtvGraph g = Main.GetCurrentGraph();
            SetChannelParams cur = Main.GetCurrentPlaybackParams();
            if (g == null || cur == null || !cur.IsPlayback)
                return false;
            DateTime now = DateTime.UtcNow;
            bool toLive = utcTime >= now;
            if (toLive)
                utcTime = now;
            // the view time now (not the one of the last timer read)
            BaseEngineCP.GraphPlaybackInfo.UpdateStaticByTimer();
            TimeShiftStatus tss = GetStatus();
            bool inBuffer = tss.m_UtcBeginTime != DateTime.MinValue && utcTime >= tss.m_UtcBeginTime && utcTime <= tss.m_UtcEndTime;
            bool archive = cur.utcTime != DateTime.MinValue;

            if ((archive && (toLive || !inBuffer)) || (!archive && !inBuffer && !toLive && IsInArchive(utcTime)))
            {
                // the provider's archive plays from that time (or live again)
                SetChannelParams p = cur.Clone();
                p.utcTime = toLive ? DateTime.MinValue : utcTime;
                p.bForceShowChannelInfo = false;
                Main.SetCurrentChannel(p);
                if (Main.GetCurrentPlaybackParams() != p)
                    return false;
                DoAfterTimeShiftStateChanged(generation);
                return true;
            }

            if (tss.m_UtcBeginTime != DateTime.MinValue && utcTime < tss.m_UtcBeginTime)
                utcTime = tss.m_UtcBeginTime;
            if (toLive && tss.m_UtcEndTime != DateTime.MinValue)
                utcTime = tss.m_UtcEndTime;
            // the engine moves by whole seconds
            TimeSpan delta = TimeSpan.FromSeconds(Math.Round((utcTime - tss.m_UtcViewTime).TotalSeconds));
            if (!g.XtvGraph_NavChangePosition(delta, generation))
                return false;
            // the channel clock shows the time that is viewed; the listeners read the state after
            // the seek
            CrossPlatformCpp.ChannelTime.OnTimeShiftUpdate(toLive ? DateTime.MinValue : utcTime, tss.m_UtcEngineStartTime, tss.m_UtcProviderStartTime);
            BaseEngineCP.GraphPlaybackInfo.UpdateStaticByTimer();
            DoAfterTimeShiftStateChanged(generation);
            return true;
        }

        /// <summary>
        /// Pauses or resumes the current playback (the pause action).
        /// </summary>
        public void Pause()
        {
            BaseXtvGraph g = Main.GetCurrentGraph();
            if (g == null)
                return;
            if (!g.XtvGraph_Pause())
            {
                Log.WriteLine("Pause: refused by the engine");
                return;
            }
            BaseEngineCP.GraphPlaybackInfo.UpdateStaticByTimer();
            DoAfterTimeShiftStateChanged(GetStatus().m_Generation);
        }

        /// <summary>
        /// The stream turned out to be a clip of known length: it is shown as a file.
        /// </summary>
        public void OnPlaybackIsClip()
        {
            PlaybackState st = Main.GetCurrentState();
            if (st == null || st.IsFile)
                return;
            st.IsFile = true;
            DoAfterTimeShiftStateChanged(GetStatus().m_Generation);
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
