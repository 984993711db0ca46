/*
 * Describes a DVB tuner provider: the functions it offers, default channel tree settings ordered
 * by DVB channel number, and the transponder list chosen by the user. The list ID is null until
 * one is chosen, and while it is null IsRequestSetup reports that setup is needed. Its options
 * dialog is the transponder list dialog.
 */
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using Providers.Satellite;

namespace Providers
{
    /// <summary>
    /// Provider of a DVB tuner device (cable, terrestrial, ATSC, analog; satellite positions derive
    /// from it). Its transponders come from the transponder list chosen by the user.
    /// </summary>
    public class DvbTunerProvider : Provider
    {
        /// <summary>
        /// Pack of the DVB table files on the update server (FilesIndexTask).
        /// </summary>
        public const string DVB_PACK_ID = "dvb";

        /// <summary>
        /// Set by SetTransponderID or Load; null means no list has been chosen.
        /// </summary>
        protected CTransponderListID m_TransponderListID = null;

        public DvbTunerProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        public override AvailableFunctions GetAvailableFunctions()
        {
            return AvailableFunctions.DvbScan | AvailableFunctions.DvbTuner | AvailableFunctions.Transponders
                | AvailableFunctions.Teletext | AvailableFunctions.Subtitles | AvailableFunctions.TsDemux
                | AvailableFunctions.CAM | AvailableFunctions.Modules | AvailableFunctions.Plugins
                | AvailableFunctions.Guide | AvailableFunctions.Mosaic | AvailableFunctions.PossibleChannelNumberFromSID;
        }

        public override CTransponderListID GetTranponderListID()
        {
            return m_TransponderListID;
        }

        public void SetTransponderID(CTransponderListID id)
        {
            m_TransponderListID = id;
        }

        public override bool IsRequestSetup()
        {
            return m_TransponderListID == null;
        }

        public override bool IsRequestOnlyOptionsDialogForSetup()
        {
            return false;
        }

        public override void SetDefaultChannelTreeParams(TreeParams p)
        {
            base.SetDefaultChannelTreeParams(p);
            // Overrides the base sort with ascending channel number and takes the numbers from DVB
            // data.
            p.m_SortType = ESortType.NumberASC;
            p.m_ChannelNumberMode = EChannelNumberMode.DVB;
        }

        public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
        {
            PEMain.st.Dialogs.CableTranspondersListDlg(owner, this, result_action);
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            // A missing list is saved as an empty string, which Load reads back as null.
            ini.WriteString(key, "TransponderList", m_TransponderListID == null ? "" : m_TransponderListID.GetIDForTransponderListsBase());
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
            string id = ini.ReadString(key, "TransponderList", "");
            // The ID is rebuilt with the current tuner type, so GetTunerType must already return
            // the right type when Load runs.
            m_TransponderListID = string.IsNullOrEmpty(id) ? null : new CTransponderListID(GetTunerType(), id);
        }
    }
}
