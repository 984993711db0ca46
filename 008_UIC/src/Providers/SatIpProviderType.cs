using System.Collections.Generic;
using BaseTypes;

namespace Providers
{
    /// <summary>
    /// A SAT>IP server on the network: its host and its inputs (four satellite positions, one
    /// cable and one terrestrial), each with the transponder list it scans.
    /// </summary>
    public class SatIpProviderType : DvbTunerProviderType
    {
        public string m_Host = "";

        public List<SatIpProvider> SatTuners = new List<SatIpProvider>();
        public SatIpProvider CableTuner;
        public SatIpProvider TerTuner;

        public SatIpProviderType(DeviceIDWT devID)
            : base(devID)
        {
            // FILL: make the six inputs (SatTuners[0..3] with ETunerTypes.Satellite, CableTuner with
            // Cable, TerTuner with Terristial), each a SatIpProvider with its own DeviceIDWT (this
            // device's ID with the input number as sub ID), parented to this type (SetPort) so they
            // are saved with the TV sources tree and listed by GetProviders.
            throw new System.NotImplementedException("FILL");
        }

        public static string stGetCaption()
        {
            return "SAT>IP";
        }

        public override string GetCaption()
        {
            return string.IsNullOrEmpty(m_Host) ? stGetCaption() : stGetCaption() + " " + m_Host;
        }
    }
}
