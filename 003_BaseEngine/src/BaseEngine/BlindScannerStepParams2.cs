/*
 * Carries the inputs for one blind-scan step: provider parameters, frequency, polarisation,
 * minimum symbol rate and step size.
 */
namespace BaseEngine
{
    public class BlindScannerStepParams2 
    {
        public ProviderParams m_ProviderParams;
        public int m_Frequency;
        public bool m_IsVerticalPolarisation;
        public int m_MinSymbolRate;
        public int m_Step;
    }
}
