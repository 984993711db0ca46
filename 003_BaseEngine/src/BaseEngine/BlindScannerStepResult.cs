/*
 * Holds the result of one blind-scan step: the frequency found, a next frequency, the symbol rate,
 * and the modulation, FEC, roll-off and pilot settings.
 */
using BaseTypes;

namespace BaseEngine
{
    public class BlindScannerStepResult
    {
        public int m_ResultFrequency;
        public int m_ResultNextFrequency;
        public int m_ResultSymbolRate;
        public EModulationValues m_ResultModulation;
        public EFecValues m_ResultFEC;
        public ERollOffValues m_ResultRollOff;
        public EPilotValues m_ResultPilot;
    }
}
