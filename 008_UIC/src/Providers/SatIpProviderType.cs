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
            // The inputs stand for the server; it has no single provider of its own.
            m_SignleProvider = null;
            for (int i = 0; i < 4; i++)
                SatTuners.Add(new SatIpProvider(GetInputID(devID, i, ETunerTypes.Satellite), this));
            CableTuner = new SatIpProvider(GetInputID(devID, 4, ETunerTypes.Cable), this);
            TerTuner = new SatIpProvider(GetInputID(devID, 5, ETunerTypes.Terristial), this);
        }

        /// <summary>
        /// The device ID of an input: the server's ID with the input number as sub ID.
        /// </summary>
        static DeviceIDWT GetInputID(DeviceIDWT devID, int input, ETunerTypes type)
        {
            DeviceIDWT id = devID;
            id.m_ID = new DeviceID((devID.m_ID.All & 0x8000FFFF) | ((uint)(input & 0x7FFF) << 16));
            id.m_TunerType = type;
            return id;
        }

        List<SatIpProvider> GetInputs()
        {
            List<SatIpProvider> list = new List<SatIpProvider>(SatTuners);
            list.Add(CableTuner);
            list.Add(TerTuner);
            return list;
        }

        /// <summary>
        /// All inputs for All; otherwise only the inputs with a transponder list chosen.
        /// </summary>
        public override List<Provider> GetProviders(EGetProvidersType type)
        {
            List<Provider> list = new List<Provider>();
            foreach (SatIpProvider p in GetInputs())
            {
                if (p == null)
                    continue;
                if (type == EGetProvidersType.All || !p.GetTranponderListID().IsEmpty())
                    list.Add(p);
            }
            return list;
        }

        /// <summary>
        /// The server's page (SatIpProperties): its host and the lists of its inputs.
        /// </summary>
        public override bool ShowBasicDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            PEMain.st.Dialogs.SatIpOptionsDlg(owner, this, result_action);
            return true;
        }

        public override bool IsRequestSetup()
        {
            return string.IsNullOrEmpty(m_Host) || GetProviders(EGetProvidersType.Engines).Count == 0;
        }

        public static string stGetCaption()
        {
            return "SAT>IP";
        }

        public override string GetCaption()
        {
            return string.IsNullOrEmpty(m_Host) ? stGetCaption() : stGetCaption() + " " + m_Host;
        }

        /// <summary>
        /// The host and, per input, its transponder list (keys "Input0TransponderList"...).
        /// </summary>
        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteString(key, "Host", m_Host);
            List<SatIpProvider> inputs = GetInputs();
            for (int i = 0; i < inputs.Count; i++)
            {
                Satellite.CTransponderListID id = inputs[i].GetTranponderListID();
                ini.WriteString(key, "Input" + i.ToString() + "TransponderList", id == null ? "" : id.GetIDForTransponderListsBase());
            }
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
            m_Host = ini.ReadString(key, "Host", m_Host);
            List<SatIpProvider> inputs = GetInputs();
            for (int i = 0; i < inputs.Count; i++)
            {
                string id = ini.ReadString(key, "Input" + i.ToString() + "TransponderList", "");
                inputs[i].SetTransponderID(string.IsNullOrEmpty(id) ? Satellite.CTransponderListID.Empty : new Satellite.CTransponderListID(inputs[i].GetTunerType(), id));
            }
        }
    }
}
