/*
 * Plain data carriers for scheduler commands: reminders, recording starts, channel switches,
 * instance creation and time intervals. Times in these classes are kept in UTC.
 */
using System;
using BaseTypes;

namespace ProvidersEngine.Scheduler
{
    public class SReminderParams
    {
        public ChannelID m_ChannelID;
        public string m_Text;
        public DateTime m_UtcStartTime;
        public TimeSpan m_Duration;
    }

    public class SRecordStartParams
    {
        public BaseEngine.GraphID m_GraphID;
        public string m_FileName;
        /// <summary>
        /// The recording end is an absolute UTC instant. m_FinishAction gives the command to run
        /// after it.
        /// </summary>
        public DateTime m_UtcEndOfClip;
        public BaseEngineCP.ESchedulerCommand m_FinishAction;
    }

    public class SSetChannelParams
    {
        public ChannelID m_ChannelID;
        public ESchedulerSetChannelMode m_Mode;
    }

    public class SCreateInstanceParams2
    {
        public ICommandPerformance m_pCommandPerformance;

        public bool m_PipMode;

        public ESchedulerMode m_Mode;

		public NoPCL.PclFolder m_DataPath;
    }

    public class STimeInterval
    {
        public ChannelID m_ChannelID;
        public DateTime m_UtcStart;
        /// <summary>
        /// The interval stores two absolute UTC instants, not a start plus duration as
        /// SReminderParams does.
        /// </summary>
        public DateTime m_UtcEnd;
        public EType m_Type;
        public int m_ItemID;
    };
}
