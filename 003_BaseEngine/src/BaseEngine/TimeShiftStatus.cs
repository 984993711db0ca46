using System;

namespace BaseEngine
{
    /// <summary>
    /// Timeshift position snapshot; all times start at DateTime.MinValue, so a MinValue field means
    /// that time has not been reported yet.
    /// </summary>
    public class TimeShiftStatus
    {
        public DateTime m_UtcBeginTime;	// время старта записи - в терминах таймшифтового временного пространства.
        public DateTime m_UtcEndTime;		// время конца записи - в терминах таймшифтового временного пространства.
        public DateTime m_UtcViewTime;		// время просмотра - в терминах таймшифтового временного пространства.
        public DateTime m_UtcRecordTime;   // когда начали запись на диск или as.
        public DateTime m_UtcStartRecordTime; // время в канале в которое была включена принудительная запись. 
        public float m_BufferUsedPercent;		// в процентах от максимально разрешенного.
        /// <summary>
        /// Starts at 0; stays 0 here unless a caller sets it.
        /// </summary>
        public int m_Generation;
        public DateTime m_UtcEngineStartTime;
        public DateTime m_UtcProviderStartTime;
        public EPlaybackType m_Type;

        /// <summary>
        /// Type defaults to PT_Channel, so a status that is never filled describes live channel
        /// playback.
        /// </summary>
        public TimeShiftStatus()
        {
            m_UtcRecordTime = DateTime.MinValue;
            m_UtcBeginTime = DateTime.MinValue;
            m_UtcEndTime = DateTime.MinValue;
            m_UtcViewTime = DateTime.MinValue;
            m_UtcStartRecordTime = DateTime.MinValue;
            m_BufferUsedPercent = 0;
            m_Type = EPlaybackType.PT_Channel;
            m_Generation = 0;
        }
    }
}
