using BaseTypes;

namespace Providers
{
    /// <summary>
    /// One tuner input of a SAT>IP server (satellite, cable or terrestrial).
    /// </summary>
    public class SatIpProvider : DvbTunerProvider
    {
        public SatIpProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
            // no list: "None" on the server's page
            m_TransponderListID = Satellite.CTransponderListID.Empty;
        }
    }
}
