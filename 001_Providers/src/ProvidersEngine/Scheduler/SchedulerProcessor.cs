using System;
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
            if (p.m_DataPath != null)
                g_DataPath = p.m_DataPath;
        }

        /// <summary>
        /// Deletes every scheduler item.
        /// </summary>
        public static void Clear()
        {
            SchedulerItemList list = new SchedulerItemList();
            list.Save();
        }
    }
}
