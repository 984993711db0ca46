using BaseTypes;

#pragma warning disable 0169, 0649 //field ... is never assigned, is set by driver

namespace BaseEngine
{
    /// <summary>
    /// Engine identity, version and licence state for display.
    /// </summary>
    public class AboutEngineInfo
    {
        public string m_ExtName;
        public ERegistrationState m_RegistrationState;
        public ELicenceType m_LicenceType;
        public int m_EngineApiVersion;
        public int m_TrialDays;
        public int m_EngineVerion;
        public bool m_bRelease;
        public bool m_bProgDVBActived;
        public bool m_bGarroDorActived;
        /// <summary>
        /// The engine is activated, but not for this application (the older engine reports it).
        /// </summary>
        public bool m_bActivedButNotProvTV;
    }
}
