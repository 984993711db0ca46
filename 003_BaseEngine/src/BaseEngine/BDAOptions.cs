/*
 * Plain settings record for tuners: a list of mode names with a selected index, a DiSEqC repeat
 * count and delay, and flags that switch tuning behaviour and hybrid tuner use.
 */
using System;
using System.Collections.Generic;

namespace BaseEngine
{
    public class BDAOptions
    {
        public List<string> m_Modes;
        public int m_ModeIndex;
        public int m_DiseqRepeatCount2;
        public TimeSpan m_DiseqDelay;
        public bool m_IsNotStartMoreOneDeviceAtOnce;
        public bool m_IsUseTunerRequest;
        public bool m_IsUseDemultiplexor;
        public bool m_IsUseSymbolrateinKS;
        public bool m_bHybridTuner_C_T;
        public bool m_bHybridTuner_C_T_Possible;
    }
}
