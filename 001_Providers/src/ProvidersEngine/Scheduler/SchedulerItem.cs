/*
 * Holds one scheduler entry (a timed command, reminder or recording) and moves it through its run,
 * one step per call to TryExecute from the caller's polling loop. A recording goes through stages
 * in order: engine start, channel set, recording start. TryExecute tells each step apart by
 * m_Stage and delays it by measuring from m_StartTime. SetComplitedFlag then either finishes the
 * item or, for a periodic item, sends it back to NotYetStarted for its next occurrence.
 * GetIntervals expands the item into concrete UTC time spans, and IsRecordIntersection uses them
 * to test a recording against other spans for overlap.
 */
using System;
using System.Collections.Generic;

using BaseEngine;
using BaseEngineCP;
using BaseTypes;


namespace ProvidersEngine.Scheduler
{
    public class SchedulerItem
    {
        /// <summary>
        /// DateTime.MinValue here means no start time was ever set; IsLoaded relies on that. For
        /// periodic items only the local time of day of this value matters, and the date is taken
        /// from the current day.
        /// </summary>
        public DateTime         m_UtcStartTime   = DateTime.MinValue;

        public EType            m_Type          ;
        public int              m_ID            = 0;
        public EStage           m_Stage         ;


        public TimeSpan         m_Duration      ;
        public string           m_Name          = "";

        public string           m_FileName      ;
        public ESchedulerCommand m_FinishCommand ;
        public bool             m_bMute;

        public ESchedulerSetChannelMode m_SetChannelType;
        public ChannelID            m_ChannelID;
        public int                  m_TunersCount;
        public string               m_MsSchedulerID;


        /// <summary>
        /// Once items finish after one run. EveryDay and EveryWeek items are re-armed after each
        /// run until m_UtcEndPeriodDateTime passes.
        /// </summary>
        public EPeriod          m_Period        = EPeriod.Once;
        /// <summary>
        /// Weekday numbers as in DayOfWeek, where Sunday is 0. They are read only for EveryWeek,
        /// and a null list matches no day.
        /// </summary>
        public List<int>        m_PeriodDays    = null;
        /// <summary>
        /// DateTime.MinValue means the period has no end.
        /// </summary>
        public DateTime       m_UtcEndPeriodDateTime = DateTime.MinValue;


        public DateTime       m_UtcLastExecute = DateTime.MinValue;
        public EErrors          m_LastExecuteResult = EErrors.None;
       
        public DateTime       m_UtcNextExecute = DateTime.MinValue;
        // runtime data
        public GraphID m_GraphID = GraphID.Invalid();
        public string TextLogID
        {
            get
            {
                return string.Format("#{0} -{1}", m_ID, m_FileName);
            }
        }
        /// <summary>
        /// Handle returned by StartRecord. Clone resets it to null, so a copy never shares a
        /// running recording.
        /// </summary>
        public RecordProcessID m_RecordCursorID = null;


        /// <summary>
        /// A disabled item is skipped by TryExecute before any time check, but it is still saved
        /// and loaded.
        /// </summary>
        public bool m_bDisabled = false;




        public SchedulerItem()
        {

        }

        public SchedulerItem(EType t, DateTime utcStart)
        {
            m_Type = t;
            m_UtcStartTime= utcStart;
        }

        /// <summary>
        /// Builds a one-time recording that waits in NotYetStarted. m_FinishCommand = 0 sets the
        /// enum's zero value, and a null m_MsSchedulerID keeps Save from writing an MsScheduler
        /// line.
        /// </summary>
        public SchedulerItem(DateTime start, TimeSpan duration, ChannelID channel, string caption, string file_name )
        {
            m_Type = EType.Record;
            m_Stage = EStage.NotYetStarted;
            m_UtcStartTime = start;
            m_Duration = duration;
            m_ChannelID = channel;
            m_TunersCount = 0;
            m_FinishCommand = 0;
            m_FileName = file_name;
            m_Name = caption;
            m_MsSchedulerID = null;
            m_SetChannelType = ESchedulerSetChannelMode.Normal;
            m_Period = EPeriod.Once;
            m_UtcEndPeriodDateTime = DateTime.MinValue;
            m_PeriodDays = null;
        }
        /// <summary>
        /// An ID of 0 yields an empty string, so log text for unnumbered items carries no "#0".
        /// </summary>
        public string GetIDAsString()
        {
            return (m_ID == 0 ? string.Empty : string.Format("#{0}", m_ID)); ;
        }

        /// <summary>
        /// Copies the schedule and result fields and gives the copy its own m_PeriodDays list, so
        /// editing the copy's days leaves this item alone. The runtime handles and m_StartTime are
        /// reset instead of copied.
        /// </summary>
        public SchedulerItem Clone()
        {
            SchedulerItem rez = new SchedulerItem();
            rez.m_Type = this.m_Type;
            rez.m_ID = this.m_ID;
            rez.m_Stage = this.m_Stage;
            rez.m_UtcStartTime = this.m_UtcStartTime;
            rez.m_Duration = this.m_Duration;
            rez.m_Name = this.m_Name;

            rez.m_FileName = this.m_FileName;
            rez.m_FinishCommand = this.m_FinishCommand;
            rez.m_bMute = this.m_bMute;

            rez.m_SetChannelType = this.m_SetChannelType;
            rez.m_ChannelID = this.m_ChannelID;
            rez.m_TunersCount = this.m_TunersCount;
            rez.m_MsSchedulerID = this.m_MsSchedulerID;

            rez.m_Period = this.m_Period;
            if (this.m_PeriodDays == null)
                rez.m_PeriodDays = null;
            else
            {
                rez.m_PeriodDays = new List<int>();
                rez.m_PeriodDays.AddRange(this.m_PeriodDays);
            }
            rez.m_UtcEndPeriodDateTime = this.m_UtcEndPeriodDateTime;

            rez.m_UtcLastExecute = this.m_UtcLastExecute;
            rez.m_LastExecuteResult = this.m_LastExecuteResult;


            rez.m_UtcNextExecute = this.m_UtcNextExecute;
            rez.m_bDisabled = this.m_bDisabled;
            rez.m_GraphID = GraphID.Invalid();
            rez.m_RecordCursorID = null;
            rez.m_StartTime = DateTime.MinValue;


            return rez;

        }
        /// <summary>
        /// Copies only the user-editable settings from sr. ID, stage and execution history stay as
        /// they are. m_PeriodDays is assigned by reference, so both items then hold the same list
        /// object.
        /// </summary>
        public void Assing(SchedulerItem sr)
        {
            this.m_UtcStartTime = sr.m_UtcStartTime;
            this.m_Duration = sr.m_Duration;
            this.m_ChannelID = sr.m_ChannelID;
            this.m_TunersCount = sr.m_TunersCount;
            this.m_FinishCommand = sr.m_FinishCommand;
            this.m_FileName = sr.m_FileName;
            this.m_Name = sr.m_Name;
            this.m_SetChannelType = sr.m_SetChannelType;

            this.m_Period = sr.m_Period;
            this.m_UtcEndPeriodDateTime = sr.m_UtcEndPeriodDateTime;
            this.m_PeriodDays = sr.m_PeriodDays;
            this.m_bDisabled = sr.m_bDisabled;
        }



        /// <summary>
        /// The moment this run passed the time check. The channel-set and record-start steps wait
        /// relative to it.
        /// </summary>
        DateTime m_StartTime = DateTime.MinValue;
        /// <summary>
        /// Advances the item by at most one step per call. It returns false when nothing was done
        /// yet (not due, disabled, too soon after the last run, or still waiting for the engine or
        /// channel). It returns true when a step ran or the item is already finished or failed.
        /// changedForUI is set when a reminder, command or recording start changes the result shown
        /// to the user. force_mode bypasses the time-window check for an item that has not started.
        /// </summary>
        internal bool TryExecute(bool is_service_mode, ICommandPerformance pCP, DateTime utc_current_time, DateTime end_window_time, bool force_mode, out bool changedForUI)
        {
            changedForUI = false;
            // Items that failed, and any stage whose enum value is above AfterError, are treated
            // as done, so the caller stops waiting on them.
            if (m_Stage == EStage.AfterError)
                return true;

            if (m_Stage > EStage.AfterError)
                return true;

            if (m_bDisabled)
                return false;

            DateTime timeStart = utc_current_time;
            // timeStart becomes the UTC start of the occurrence being run. For periodic items that
            // is today's start, not the stored date. In force mode or in later stages it stays
            // utc_current_time.
            if (m_Stage == EStage.NotYetStarted && !force_mode)
            {
                if (!CheckTime(is_service_mode, utc_current_time, end_window_time, out timeStart))
                    return false;

                // Guards against running the same occurrence twice. A fresh item has
                // m_UtcLastExecute at MinValue, so this test is skipped.
                if (m_UtcLastExecute != DateTime.MinValue)
                {
                    if ((utc_current_time - m_UtcLastExecute) <= SchedulerProcessor.EXECUTE_WINDOW_TIME_DOUBLE)
                    {
                        SchedulerProcessor.g_Log.WriteLine("Skip by Exucute windows " + TextLogID);
                        return false;
                    }
                }

                // Recorded only here, so a forced run or a later stage keeps the earlier value. If
                // it is still MinValue, the wait below is always satisfied.
                m_StartTime = utc_current_time;

            }

            // A reminder fires in a single call and is then completed, or re-armed for its next
            // period, through SetComplitedFlag.
            if (m_Type == EType.Reminder)
            {
                if ((utc_current_time - m_UtcLastExecute) <= SchedulerProcessor.EXECUTE_WINDOW_TIME_DOUBLE)
                {
                    return false;
                }
                SReminderParams rp = new SReminderParams();
                rp.m_ChannelID = m_ChannelID;
                rp.m_Duration = m_Duration;
                rp.m_UtcStartTime = m_UtcStartTime;
                rp.m_Text = this.m_Name;

                m_LastExecuteResult = pCP.ICommandPerformance_Reminder(m_ID, rp) ? EErrors.OK : EErrors.ShowReminderError;
                m_UtcLastExecute = utc_current_time;
                m_LastExecuteResult = EErrors.None;

                SchedulerProcessor.g_Log.WriteLine("TryExecute::Reminder " + rp.m_Text);
                SetComplitedFlag(utc_current_time);
                changedForUI = true;
                return true;
            }

            // The command and its argument m_FileName go to the performer. OK or
            // DoSchedulerCommandError is kept as the result, and the item is completed or
            // re-armed.
            if (m_Type == EType.Command)
            {
                if ((utc_current_time - m_UtcLastExecute) <= SchedulerProcessor.EXECUTE_WINDOW_TIME_DOUBLE)
                {
                    return false;
                }

                m_UtcLastExecute = utc_current_time;
                m_LastExecuteResult = EErrors.None;

                m_LastExecuteResult = pCP.ICommandPerformance_DoCommand(0, m_FinishCommand, m_FileName) ? EErrors.OK : EErrors.DoSchedulerCommandError;

                SchedulerProcessor.g_Log.WriteLine(string.Format("TryExecute::Command {0} [{1}] - {2}", m_FinishCommand, m_FileName, m_LastExecuteResult));
                SetComplitedFlag(utc_current_time);
                changedForUI = true;
                return true;
            }


            // Time since this run began, against the delay the current stage needs. At
            // ChannelChanged the wait is TIME_FOR_SET_CHANNEL. At EngineStarted in service mode it
            // is TIME_FOR_SET_CHANNEL plus TIME_FOR_START_ENGINE. A call that comes too early
            // returns false and is retried on a later call.
            TimeSpan pause = utc_current_time - this.m_StartTime;

            TimeSpan needStart = TimeSpan.Zero;

            if (this.m_Stage == EStage.ChannelChanged || this.m_Stage == EStage.EngineStarted)
                needStart += SchedulerProcessor.TIME_FOR_SET_CHANNEL;

            
            if (this.m_Stage == EStage.EngineStarted && is_service_mode)
                needStart += SchedulerProcessor.TIME_FOR_START_ENGINE;

            if (pause < needStart)
                return false;

            // Outside service mode the engine-start step is skipped, so the first step of the
            // switch below is the channel change.
            if (is_service_mode == false && m_Stage == EStage.NotYetStarted)
            {
                this.m_Stage = EStage.EngineStarted;
            }

            // Each case handles one stage and moves to the next, so a full recording needs three
            // successful calls: engine, channel, then record.
            switch (m_Stage)
            {
                case EStage.NotYetStarted:
                    if ((utc_current_time - m_UtcLastExecute) <= SchedulerProcessor.EXECUTE_WINDOW_TIME_DOUBLE)
                    {
                        return false;
                    }

                    this.m_UtcLastExecute = utc_current_time;
                    this.m_Stage = EStage.EngineStarted;

                    if (m_Type == EType.Reminder) 
                        return true;

                    SchedulerProcessor.g_Log.WriteLine("TryExecute::Try start engine if need " + TextLogID);

                    // The result of the engine-control call becomes the return value. The stage
                    // has already moved forward, so the next call goes on to set the channel
                    // either way.
                    return pCP.ICommandPerformance_EngineControl(true);

                // Outside service mode, this is the first real step of a run, so the repeat-run
                // guard and the m_UtcLastExecute stamp are applied here.
                case EStage.EngineStarted:

                    if ( ! is_service_mode)
                    {
                        if ((utc_current_time - this.m_UtcLastExecute) < SchedulerProcessor.EXECUTE_WINDOW_TIME_DOUBLE)
                        {
                            return false;
                        }
                        m_UtcLastExecute = utc_current_time;
                        this.m_LastExecuteResult = EErrors.None;
                    }
                    this.m_Stage = EStage.ChannelChanged;
                    SSetChannelParams sscp = new SSetChannelParams();
                    sscp.m_Mode = this.m_SetChannelType;
                    sscp.m_ChannelID = this.m_ChannelID;

                    SchedulerProcessor.g_Log.WriteLine(string.Format("TryExecute::SetChannel {0} ID={1}", this.TextLogID, m_ChannelID.GetAsString()));

                    bool bError;
                    // The graph ID is needed by the record step, which refuses to start with an
                    // invalid graph.
                    m_GraphID = pCP.ICommandPerformance_SetChannel(this, timeStart, sscp, out bError);

                    if (bError)
                    {
                        SchedulerProcessor.g_Log.WriteLine("TryExecute::SetChannel ERROR!!");
                        this.m_LastExecuteResult = EErrors.SetChannelError;
                        // The failed occurrence is treated as ended at its expected clip end. A
                        // periodic item whose period ends before then, or a Once item, becomes
                        // Completed and is then marked AfterError. A periodic item with time left
                        // goes back to NotYetStarted.
                        this.SetComplitedFlag(DateTime.UtcNow + this.m_Duration + SchedulerProcessor.TIME_FOR_START_RECORD + SchedulerProcessor.TIME_FOR_SET_CHANNEL);
                        if (this.m_Stage == EStage.Completed)
                        {
                            m_Stage = EStage.AfterError;
                        }
                    }
                    else
                    {
                        SchedulerProcessor.g_Log.WriteLine("TryExecute::SetChannel OK. graphID=" + m_GraphID.UnsafeID.ToString());
                    }

                    return true;

                // Moves to Recording before the call. SetComplitedFlag at the end then replaces
                // that stage with Completed or NotYetStarted, whether or not the start succeeded.
                case EStage.ChannelChanged:
                    this.m_Stage = EStage.Recording;

                    SchedulerProcessor.g_Log.WriteLine(string.Format("TryExecute::StartRecord {0} SID= {1} from {2} duration {3}", TextLogID, m_ChannelID.m_SID, timeStart.ToLongTimeString(), m_Duration.ToString() ));

                    SRecordStartParams rtp = new SRecordStartParams();
                    rtp.m_FileName = this.m_FileName;
                    // The clip end is measured from the real clock, not utc_current_time, and adds
                    // TIME_FOR_START_RECORD to the duration so that the recording startup time
                    // does not shorten the clip.
                    rtp.m_UtcEndOfClip = DateTime.UtcNow + this.m_Duration + SchedulerProcessor.TIME_FOR_START_RECORD ;
                    rtp.m_FinishAction = m_FinishCommand;
                    rtp.m_GraphID = m_GraphID;

                    if (m_GraphID.IsInvalid == false)
                    {
                        RecordProcessID rez = pCP.ICommandPerformance_StartRecord(this, m_ChannelID, rtp);
                        if (rez == null)
                        {
                            SchedulerProcessor.g_Log.WriteLine("TryExecute::StartRecord ERROR!!");

                            m_LastExecuteResult = EErrors.StartRecordError;
                        }
                        else
                        {
                            m_RecordCursorID = rez;
                            m_LastExecuteResult = EErrors.OK;
                        }
                    }
                    else
                    {
                        SchedulerProcessor.g_Log.WriteLine("TryExecute::StartRecord ERROR!! Graph=0");
                        m_LastExecuteResult = EErrors.StartRecordError;
                    }
                    // Passing the clip end means a periodic item whose end-period falls before
                    // that time completes now instead of re-arming.
                    SetComplitedFlag(rtp.m_UtcEndOfClip);

                    changedForUI = true;

                    return true;
            }
            return true;

        }

        /// <summary>
        /// Once items always complete. A periodic item completes when it has an end and that end is
        /// at or before the given time. Otherwise it returns to NotYetStarted to wait for its next
        /// matching day.
        /// </summary>
        private void SetComplitedFlag(DateTime utc_current_time)
        {
            if (m_Period == EPeriod.Once)
            {
                m_Stage = EStage.Completed;
                return;
            }
            if (m_UtcEndPeriodDateTime != DateTime.MinValue && m_UtcEndPeriodDateTime <= utc_current_time)
            {
                m_Stage = EStage.Completed;
                return;
            }
            else
            {
                m_Stage = EStage.NotYetStarted;
            }
        }

        /// <summary>
        /// An item with no start time was not filled in, and the loader drops it.
        /// </summary>
        internal bool IsLoaded
        {
            get { return this.m_UtcStartTime != DateTime.MinValue; }
        }

        /// <summary>
        /// The item is due when its start falls in the window (end_window_time, utc_current_time],
        /// with both ends moved forward by the lead time its type needs. Records get engine,
        /// channel and record time in service mode, and only channel and record time otherwise.
        /// Commands get no lead, and reminders get TIME_FOR_BEFORE_FOR_REMINDER.
        /// </summary>
        private bool CheckTime(bool is_service_mode, DateTime utc_current_time, DateTime end_window_time, out DateTime utc_today_start_time)
        {
            DateTime t = this.m_UtcStartTime;
            utc_today_start_time = t;

            TimeSpan pause;
            pause = TimeSpan.Zero;

            switch (m_Type)
            {
                case EType.Command:
                    pause = TimeSpan.Zero;
                    break;
                case EType.Record:
                    pause = is_service_mode ? SchedulerProcessor.TIME_FOR_START_ENGINE + SchedulerProcessor.TIME_FOR_SET_CHANNEL + SchedulerProcessor.TIME_FOR_START_RECORD : SchedulerProcessor.TIME_FOR_SET_CHANNEL + SchedulerProcessor.TIME_FOR_START_RECORD;
                    break;
                case EType.Reminder:
                    pause = SchedulerProcessor.TIME_FOR_BEFORE_FOR_REMINDER;
                    break;
            }

            // Moving the window forward lets an item fire ahead of its start. With a 30-second
            // lead, now at 20:00:00 and the window end at 19:59:00, an item starting at 20:00:20
            // is due, because 20:00:20 is at or before 20:00:30 and after 19:59:30.
            utc_current_time += pause;
            end_window_time += pause;

            bool ok = (t <= utc_current_time && t > end_window_time);

            // Periodic items ignore the stored date. The window test is made on today's local date
            // plus the item's local time of day, and only on days IsGoodDayLocal accepts.
            if (m_Period != EPeriod.Once)
            {
                ok = false;
                DateTime localNow = utc_current_time.ToLocalTime();
                DateTime localEnd = end_window_time.ToLocalTime();
                DateTime localStart = t.ToLocalTime();

                // The weekday check is made on the local date, the same date the start is built on.
                if (IsGoodDayLocal(localNow))
                {
                    // The occurrence start goes back to the caller in UTC, so that TryExecute
                    // passes the real start of today's occurrence on to SetChannel.
                    localStart = utc_current_time.ToLocalTime().Date + localStart.ToLocalTime().TimeOfDay;
                    utc_today_start_time = localStart.ToUniversalTime();
                    ok = (localStart <= localNow && localStart > localEnd);
                }
            }

            return ok;
        }


        /// <summary>
        /// EveryDay accepts any day. EveryWeek accepts a day only if its DayOfWeek number is in
        /// m_PeriodDays. Every other period value returns false.
        /// </summary>
        private bool IsGoodDayLocal(DateTime day)
        {
            if (this.m_Period == EPeriod.EveryDay)
                return true;

            if (m_Period == EPeriod.EveryWeek && m_PeriodDays != null)
            {
                int daw = (int)day.DayOfWeek;
                foreach (int i in m_PeriodDays)
                {
                    if (i == daw)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds to result_list the spans during which this record or reminder is active inside
        /// [start_time, end_time). Commands add nothing. The window is first clipped to the item's
        /// start and to its own end: start plus duration for Once items, and the end-period for
        /// periodic items. An empty window adds nothing.
        /// </summary>
        internal void GetIntervals(List<STimeInterval> result_list, DateTime start_time, DateTime end_time)
        {
            if ( this.m_Type != EType.Record && this.m_Type != EType.Reminder )
                return;

            if (start_time < this.m_UtcStartTime)
                start_time = this.m_UtcStartTime;

            if (m_Period == EPeriod.Once)
            {
                if (m_UtcStartTime + m_Duration < end_time)
                {
                    end_time = m_UtcStartTime + m_Duration;
                }
            }
            else
            {
                if (m_UtcEndPeriodDateTime != DateTime.MinValue && m_UtcEndPeriodDateTime < end_time)
                {
                    end_time = m_UtcEndPeriodDateTime;
                }
            }
            if ( end_time <= start_time) 
                return;

            // A one-time item yields a single span made of the clipped window itself, already in
            // UTC.
            if (m_Period == EPeriod.Once)
            {
                STimeInterval rez = new STimeInterval();
                rez.m_ChannelID = this.m_ChannelID;
                rez.m_UtcStart = start_time;
                rez.m_UtcEnd = end_time;
                rez.m_Type = m_Type;
                rez.m_ItemID = m_ID;
                result_list.Add(rez);

                return;
            }

            // Periodic items are expanded one local day at a time, so the time of day stays the
            // same across daylight-saving changes.
            DateTime localStartTime = start_time.ToLocalTime();
            DateTime localEndTime = end_time.ToLocalTime();
            DateTime localItemStart = this.m_UtcStartTime.ToLocalTime();

            DateTime day = localStartTime;
            // The loop compares a local day against the local end, then steps one day at a time.
            // Each occurrence is clipped to the local window before it is converted back to UTC.
            while (day.Date < localEndTime)
            {
                if (IsGoodDayLocal(day))
                {
                    // Example: an item at 20:00 local lasting 1 hour, with the window ending at
                    // 20:30 on a matching day, gives tss 20:00 and tse clipped to 20:30. A day
                    // whose occurrence falls entirely outside the window gives tss >= tse and is
                    // skipped.
                    DateTime tss = day.Date + localItemStart.TimeOfDay;
                    DateTime tse = tss + m_Duration;
                    if (tse > localEndTime)
                    {
                        tse = localEndTime;
                    }
                    if (tss < localStartTime)
                    {
                        tss = localStartTime;
                    }
                    if (tss < tse)
                    {
                        STimeInterval rez = new STimeInterval();
                        rez.m_ChannelID = m_ChannelID;
                        rez.m_Type = m_Type;
                        rez.m_ItemID = m_ID;
                        rez.m_UtcStart = tss.ToUniversalTime();
                        rez.m_UtcEnd = tse.ToUniversalTime();
                        result_list.Add(rez);
                    }
                }
                // Stepping from the window's start keeps its time of day, but only .Date is
                // compared, so the last day is visited whenever the end falls after its midnight.
                day += TimeSpan.FromDays(1);
            }

        }

        /// <summary>
        /// Returns true as soon as one span of this recording overlaps a span in interval_list.
        /// Only Record items are tested.
        /// </summary>
        internal bool IsRecordIntersection(List<STimeInterval> interval_list)
        {
            if (this.m_Type != EType.Record)
                return false;

            DateTime first = m_UtcStartTime;
            // Periodic recordings are checked over a fixed 10 days from their start only.
            // Occurrences after that are not compared.
            DateTime last = m_UtcStartTime 
                + TimeSpan.FromDays(10) ;


            List<STimeInterval> recordList = new List<STimeInterval>();
            GetIntervals(recordList, first, last);
            for (int i = 0; i < recordList.Count; i++)
            {
                for (int j = 0; j < interval_list.Count; j++)
                {
                    // The bounds are compared strictly, so a span ending exactly when another
                    // begins does not count as overlapping.
                    if (recordList[i].m_UtcStart < interval_list[j].m_UtcEnd &&
                        recordList[i].m_UtcEnd > interval_list[j].m_UtcStart &&
                        recordList[i].m_Type == EType.Record)
                    {
                        return true;
                    }
                }
            }
            return false;
            
        }
    }



}
