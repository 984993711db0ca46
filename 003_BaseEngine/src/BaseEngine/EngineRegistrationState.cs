
/*
 * Holds the engine's detailed licence status as fields: a state from ELongRegistrationState, the
 * licence type, a trial day count, a hardware id, a registered name and the m_bRequestName flag.
 */
#pragma warning disable 0169, 0649 //field ... is never assigned, is set by driver

namespace BaseEngine
{
    public class EngineRegistrationState
    {
        public enum ELongRegistrationState
        {
            sIsTrial,
            sIsRegistered,
            sInvalidLicense,
            sInvalidHardwareLicense,
            sNoMoreHwdChanges,
            sLicenseExpired
        };

        public ELongRegistrationState m_LongState;

        public ELicenceType m_LicenceType;

        public int m_TrialDays;

        public string m_HardwareID;

        public string m_Name;

        public bool m_bRequestName;
    }
}
