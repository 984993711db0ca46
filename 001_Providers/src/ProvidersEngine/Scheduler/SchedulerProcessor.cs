using System;
using System.Collections.Generic;
using NoPCL;

namespace ProvidersEngine.Scheduler
{
    /// <summary>
    /// Shared settings of the scheduler: where its list is stored, its log and the lead times of
    /// the steps of a scheduled recording.
    /// </summary>
    public class SchedulerProcessor
    {
        /// <summary>
        /// Twice the window in which a due item is started; an item is not run again within it.
        /// </summary>
        public static readonly TimeSpan EXECUTE_WINDOW_TIME_DOUBLE = TimeSpan.FromMinutes(2);
        public static readonly TimeSpan TIME_FOR_START_ENGINE = TimeSpan.FromSeconds(30);
        public static readonly TimeSpan TIME_FOR_SET_CHANNEL = TimeSpan.FromSeconds(15);
        public static readonly TimeSpan TIME_FOR_START_RECORD = TimeSpan.FromSeconds(5);
        public static readonly TimeSpan TIME_FOR_BEFORE_FOR_REMINDER = TimeSpan.FromMinutes(1);

        private static PclFolder g_DataPath = null;
        private static Tools.Log g_LogInstance = null;
        private static ICommandPerformance g_CommandPerformance = null;

        /// <summary>
        /// Folder of scheduler.dat; the application data folder unless Init set another.
        /// </summary>
        public static PclFolder _DataPath
        {
            get
            {
                if (g_DataPath == null && PEMain.st.InitParameters != null)
                    g_DataPath = PEMain.st.InitParameters.ApplicationDataPath;
                return g_DataPath;
            }
        }

        public static Tools.Log g_Log
        {
            get
            {
                if (g_LogInstance == null)
                {
                    PclFolder logs = PEMain.st.InitParameters != null ? PEMain.st.InitParameters.LogsPath : API.Owner.Folder_Empty();
                    g_LogInstance = new Tools.Log(logs, "UI_Scheduler.log", Tools.Log.bEnabledLogs);
                }
                return g_LogInstance;
            }
        }

        public static ICommandPerformance CommandPerformance => g_CommandPerformance;

        public static void Init(SCreateInstanceParams2 p)
        {
            g_CommandPerformance = p.m_pCommandPerformance;
            g_Mode = p.m_Mode;
            if (p.m_DataPath != null)
                g_DataPath = p.m_DataPath;
        }

        public static bool IsServiceMode => g_Mode == ESchedulerMode.Service;

        private static ESchedulerMode g_Mode = ESchedulerMode.Application;

        /// <summary>
        /// Raised after Clear emptied the list, so a list kept in memory is read again.
        /// </summary>
        public static event Action OnCleared;

        /// <summary>
        /// Deletes every scheduler item.
        /// </summary>
        public static void Clear()
        {
            SchedulerItemList list = new SchedulerItemList();
            list.Save();
            Action ev = OnCleared;
            if (ev != null)
                ev();
        }

        /// <summary>
        /// Runs the next step of every item of the list that is due at utcNow (the items that
        /// became due after utcLastCheck start); true when an item changed, so the list is to be
        /// saved.
        /// </summary>
        internal static bool Execute(List<SchedulerItem> list, DateTime utcNow, DateTime utcLastCheck)
        {
            ICommandPerformance cp = g_CommandPerformance;
            if (cp == null)
                return false;
            bool changed = false;
            foreach (SchedulerItem item in list.ToArray())
            {
                EStage stage = item.m_Stage;
                DateTime last = item.m_UtcLastExecute;
                bool changedForUI;
                try
                {
                    item.TryExecute(IsServiceMode, cp, utcNow, utcLastCheck, false, out changedForUI);
                }
                catch (Exception x)
                {
                    g_Log.WriteLine("Execute Error " + item.TextLogID + " " + x.ToString());
                    changedForUI = false;
                }
                if (changedForUI || stage != item.m_Stage || last != item.m_UtcLastExecute)
                {
                    changed = true;
                    UpdateNextExecute(item, utcNow);
                }
            }
            return changed;
        }

        /// <summary>
        /// True when a record item overlaps a record of the other items of list (its next ten
        /// days of runs are checked).
        /// </summary>
        internal static bool IsRecordIntersection(List<SchedulerItem> list, SchedulerItem item)
        {
            if (item.m_Type != EType.Record)
                return false;
            List<STimeInterval> intervals = new List<STimeInterval>();
            DateTime from = item.m_UtcStartTime;
            DateTime to = item.m_UtcStartTime + TimeSpan.FromDays(11);
            foreach (SchedulerItem other in list)
            {
                if (other == item || other.m_ID == item.m_ID || other.m_bDisabled || other.m_Type != EType.Record)
                    continue;
                other.GetIntervals(intervals, from, to);
            }
            return item.IsRecordIntersection(intervals);
        }

        /// <summary>
        /// Sets when the item runs next (m_UtcNextExecute; MinValue when it does not run again).
        /// </summary>
        internal static void UpdateNextExecute(SchedulerItem item, DateTime utcNow)
        {
            item.m_UtcNextExecute = DateTime.MinValue;
            if (item.m_bDisabled || item.m_Stage >= EStage.AfterError)
                return;
            if (item.m_Period == EPeriod.Once)
            {
                item.m_UtcNextExecute = item.m_UtcStartTime;
                return;
            }
            DateTime localStart = item.m_UtcStartTime.ToLocalTime();
            DateTime day = utcNow.ToLocalTime().Date;
            for (int i = 0; i < 8; i++, day = day.AddDays(1))
            {
                if (item.m_Period == EPeriod.EveryWeek && (item.m_PeriodDays == null || !item.m_PeriodDays.Contains((int)day.DayOfWeek)))
                    continue;
                DateTime t = (day + localStart.TimeOfDay).ToUniversalTime();
                if (t < utcNow || t < item.m_UtcStartTime)
                    continue;
                if (item.m_UtcEndPeriodDateTime != DateTime.MinValue && t > item.m_UtcEndPeriodDateTime)
                    return;
                item.m_UtcNextExecute = t;
                return;
            }
        }
    }
}
