/*
 * Carries demodulator signal readings and per-graph traffic figures. Fields ending in OrMinus use
 * -1 for unknown, which is also their default. The two properties pick whichever of quality or
 * level is known.
 */
#pragma warning disable 0169, 0649 //field ... is never assigned, is set by driver

namespace BaseEngine
{
    public class SignalInfo
    {
        //сигнал на выходе демодулятора
        public int m_QualityOrMinus = -1;
        public int m_bSignalLockedOrMinus = -1;
        public int m_bSignalPresentOrMinus = -1;

        public int m_LevelOrBufferingPercent;// 0 - 100
        public int m_LevelMDecibel;
        public bool m_bLevelMDecibelPresent;
        public bool m_bErrorMessagePresent;

        /// <summary>
        /// Quality wins when it is known; otherwise the level is used, and a negative level gives
        /// 0. For example, quality -1 with level 70 gives 70, and quality 40 gives 40 whatever the
        /// level.
        /// </summary>
        public int QualityOrLevel
        {
            get
            {
                if (m_QualityOrMinus >= 0)
                    return m_QualityOrMinus;

                if (m_LevelOrBufferingPercent < 0)
                    return 0;

                return m_LevelOrBufferingPercent;
            }
        }

        /// <summary>
        /// The same fallback with the order reversed: level 55 gives 55, level -1 with quality 30
        /// gives 30, and both negative give 0.
        /// </summary>
        public int LevelOrQuality
        {
            get
            {
                if (m_LevelOrBufferingPercent >= 0)
                    return m_LevelOrBufferingPercent;

                if (m_QualityOrMinus < 0)
                    return 0;

                return m_QualityOrMinus;
            }
        }

        public int m_Peers = -1;

        //сигнал для конкретной графы
        public long m_TrafficCounter;

        public ENetworkConnectionStatus m_NetworkStatus;
        public long m_DroppedTraffic;

        public int m_TrafficSpeedCurrent;//Bytes per second
        public int m_TrafficSpeedMiddle;//Bytes per second
    }
}
