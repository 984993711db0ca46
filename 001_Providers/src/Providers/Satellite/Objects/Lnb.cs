using System.Collections.Generic;
using BaseTypes;
using ProvidersEngine;

namespace Providers.Satellite.Objects
{
    /// <summary>
    /// An LNB with its local oscillator frequencies (kHz); its ports hold the satellite positions
    /// received through it.
    /// </summary>
    public class Lnb : TvSourceItem
    {
        public ELnbTypes m_LnbType = ELnbTypes.KU_Universal;
        public int m_LOF1 = 9750000;
        public int m_LOF2 = 10600000;
        public int m_Switch = 11700000;
        public bool m_Power = true;
        private List<TvSourceItem> m_Ports = new List<TvSourceItem>();

        public Lnb(TvSourceItem parent)
            : base(parent)
        {
        }

        public override EObjID GetID()
        {
            return EObjID.LNB;
        }

        public override int GetPortCount()
        {
            return m_Ports.Count;
        }

        public override TvSourceItem GetPort(int idx)
        {
            return idx >= 0 && idx < m_Ports.Count ? m_Ports[idx] : null;
        }

        /// <summary>
        /// An index equal to the port count appends a port.
        /// </summary>
        public override void SetPort(int idx, TvSourceItem child)
        {
            if (idx < 0 || idx > m_Ports.Count)
                return;
            if (idx == m_Ports.Count)
                m_Ports.Add(child);
            else
                m_Ports[idx] = child;
        }

        /// <summary>
        /// Orbital positions (tenths of a degree) of the satellites received through this LNB.
        /// </summary>
        public List<int> GetLnbPositionsList()
        {
            List<int> list = new List<int>();
            foreach (TvSourceItem it in m_Ports)
            {
                SatellitePosition sp = it as SatellitePosition;
                if (sp != null)
                    list.Add(sp.PositionX10);
            }
            return list;
        }

        /// <summary>
        /// The settings page chose the (first) satellite of the LNB: the first position port gets
        /// positionX10, or a position port is created when the LNB has none (positions is the
        /// list GetLnbPositionsList gave when the page opened). A negative position changes nothing.
        /// </summary>
        public void SetFirstPosition(List<int> positions, int positionX10)
        {
            if (positionX10 < 0)
                return;
            foreach (TvSourceItem it in m_Ports)
            {
                SatellitePosition sp = it as SatellitePosition;
                if (sp != null)
                {
                    sp.SetPosition(positionX10);
                    return;
                }
            }
            SatellitePosition np = new SatellitePosition(this, positionX10, 0);
            if (m_Ports.Count == 0)
                m_Ports.Add(np);
            else
                m_Ports.Insert(0, np);
            if (positions != null && positions.IndexOf(positionX10) < 0)
                positions.Insert(0, positionX10);
        }

        public override void UpdateProviderParamsFromTree(TvSourceItem child, Provider prov)
        {
            BaseEngine.ProviderParams pp = prov.ProviderParams;
            pp.m_LnbType = m_LnbType;
            pp.m_LOF1 = m_LOF1;
            pp.m_LOF2 = m_LOF2;
            pp.m_Switch = m_Switch;
            pp.m_Power = m_Power;
            TvSourceItem parent = GetParent();
            if (parent != null)
                parent.UpdateProviderParamsFromTree(this, prov);
        }

        /// <summary>
        /// The oscillator frequencies in MHz, e.g. "9750/10600/11700".
        /// </summary>
        public override string GetToolTip()
        {
            return m_LOF1 == m_LOF2 ? (m_LOF1 / 1000).ToString() : string.Format("{0}/{1}/{2}", m_LOF1 / 1000, m_LOF2 / 1000, m_Switch / 1000);
        }

        internal override void CreateMenuTree(MenuTree.Item item, MenuTree.EMode mode)
        {
            if (mode == MenuTree.EMode.Tree)
            {
                MenuTree.Item it = new MenuTree.Item();
                it.Text = "LNB " + GetToolTip();
                it.Tag = this;
                it.ImageIndex = MenuTree.EImages.Lnb;
                item.Nodes.Add(it);
                base.CreateMenuTree(it, mode);
            }
            else
            {
                base.CreateMenuTree(item, mode);
            }
        }

        public override void ShowDialog(MyDialogOwner owner, DialogResultAction result_action)
        {
            PEMain.st.Dialogs.LnbSettingDlg(owner, this, result_action);
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteInt(key, "LnbType", (int)m_LnbType);
            ini.WriteInt(key, "LOF1", m_LOF1);
            ini.WriteInt(key, "LOF2", m_LOF2);
            ini.WriteInt(key, "LOFSW", m_Switch);
            ini.WriteBool(key, "Power", m_Power);
            ini.WriteInt(key, "PortCount", m_Ports.Count);
        }

        /// <summary>
        /// The ports are pre-created from PortCount, then filled by the base.
        /// </summary>
        internal override void Load(ProvidersConfigFile ini, string key)
        {
            m_LnbType = (ELnbTypes)ini.ReadInt(key, "LnbType", (int)m_LnbType);
            m_LOF1 = ini.ReadInt(key, "LOF1", m_LOF1);
            m_LOF2 = ini.ReadInt(key, "LOF2", m_LOF2);
            m_Switch = ini.ReadInt(key, "LOFSW", m_Switch);
            m_Power = ini.ReadBool(key, "Power", m_Power);
            int cnt = ini.ReadInt(key, "PortCount", 1);
            m_Ports.Clear();
            for (int i = 0; i < cnt; i++)
                m_Ports.Add(null);
            base.Load(ini, key);
        }
    }
}
