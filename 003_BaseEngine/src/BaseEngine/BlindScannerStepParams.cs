/*
 * Mutable data holder with no logic: the first five fields are inputs for one scan step, and the
 * m_Result fields carry the outputs.
 */
using BaseTypes;

namespace BaseEngine
{
    public class BlindScannerStepParams
    {
        public ProviderParams m_DiseqTreeItem;
        public int m_Frequency;
        public bool m_IsVerticalPolarisation;
        public int m_MinSymbolRate;
        public int m_Step;
        /// <summary>
        /// Unset result fields keep the language defaults: 0, or the enum's zero value.
        /// </summary>
        public int m_ResultFrequency;
        public int m_ResultNextFrequency;
        public int m_ResultSymbolRate;
        public EModulationValues m_ResultModulation;
        public EFecValues m_ResultFEC;
        public ERollOffValues m_ResultRollOff;
        public EPilotValues m_ResultPilot;
    }
}
