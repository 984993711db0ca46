using BaseTypes;
using Providers.Satellite;

namespace Providers
{
    /// <summary>
    /// Tuner of a DVB device. Cable, terrestrial and other single-source tuners hold one
    /// DvbTunerProvider; satellite tuners keep their providers in the LNB/switch tree.
    /// </summary>
    public class DvbTunerProviderType : ProviderType
    {
        public DvbTunerProviderType(DeviceIDWT devID)
            : base(devID)
        {
            if (devID.m_TunerType != ETunerTypes.Satellite)
                m_SignleProvider = new DvbTunerProvider(devID, this);
        }

        public override bool IsNetProvider()
        {
            return false;
        }

        public override bool IsPossibleMoreOneProviders()
        {
            return false;
        }

        /// <summary>
        /// The tuner's settings page (its transponder list, the scan), as for satellite tuners.
        /// </summary>
        public override bool ShowBasicDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            PEMain.st.Dialogs.BDADeviceOptionsDlg(owner, GetDeviceID(), result_action);
            return true;
        }

        /// <summary>
        /// The single provider of a non-satellite tuner, null for satellite tuners.
        /// </summary>
        public DvbTunerProvider GetSingleTunerProvider()
        {
            return m_SignleProvider as DvbTunerProvider;
        }

        /// <summary>
        /// Transponder list of the single provider, null when none is chosen or there is no
        /// single provider.
        /// </summary>
        public CTransponderListID GetSingleProviderTransponderID()
        {
            DvbTunerProvider p = GetSingleTunerProvider();
            return p == null ? null : p.GetTranponderListID();
        }
    }
}
