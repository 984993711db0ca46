using System.Collections.Generic;
using BaseTypes;
using ProvidersEngine;

namespace Providers.Satellite.Objects
{
    /// <summary>
    /// A DiSEqC switch (or 22 kHz tone switch, multiswitch); port i leads to the LNB or positioner
    /// behind input i.
    /// </summary>
    public class Switch : TvSourceItem
    {
        public EDiseqTypes m_Type = EDiseqTypes.DT_10;
        private List<TvSourceItem> m_Ports = new List<TvSourceItem>();

        public Switch(TvSourceItem parent)
            : base(parent)
        {
            SetPortCountByType();
        }

        /// <summary>
        /// Inputs of the switch type: 2 for a tone switch, 16 for DiSEqC 1.1, 4 otherwise.
        /// </summary>
        public static int GetPortCountForType(EDiseqTypes type)
        {
            switch (type)
            {
                case EDiseqTypes.DT_22KHZ:
                    return 2;
                case EDiseqTypes.DT_11:
                    return 16;
                default:
                    return 4;
            }
        }

        /// <summary>
        /// Grows or shrinks the ports to the count of the current type; extra ports are dropped.
        /// </summary>
        public void SetPortCountByType()
        {
            int n = GetPortCountForType(m_Type);
            while (m_Ports.Count < n)
                m_Ports.Add(null);
            if (m_Ports.Count > n)
                m_Ports.RemoveRange(n, m_Ports.Count - n);
        }

        public EDiseqTypes GetSwitchType()
        {
            return m_Type;
        }

        /// <summary>
        /// Changes the kind of switch; the ports follow the input count of the new kind.
        /// </summary>
        public void SetSwitchType(EDiseqTypes type)
        {
            m_Type = type;
            SetPortCountByType();
        }

        public override EObjID GetID()
        {
            return EObjID.Switch;
        }

        public override int GetPortCount()
        {
            return m_Ports.Count;
        }

        public override TvSourceItem GetPort(int idx)
        {
            return idx >= 0 && idx < m_Ports.Count ? m_Ports[idx] : null;
        }

        public override void SetPort(int idx, TvSourceItem child)
        {
            if (idx >= 0 && idx < m_Ports.Count)
                m_Ports[idx] = child;
        }

        /// <summary>
        /// Writes the switch type and the input the child hangs on into the first free DiSEqC slot.
        /// </summary>
        public override void UpdateProviderParamsFromTree(TvSourceItem child, Provider prov)
        {
            BaseEngine.ProviderParams pp = prov.ProviderParams;
            int port = FindObject(child);
            for (int i = 0; i < pp.m_DiseqDevices.Length; i++)
            {
                if (pp.m_DiseqDevices[i].m_Type == EDiseqTypes.DT_NONE)
                {
                    pp.m_DiseqDevices[i].m_Type = m_Type;
                    pp.m_DiseqDevices[i].m_PortOrPosition = port < 0 ? 0 : port;
                    break;
                }
            }
            TvSourceItem parent = GetParent();
            if (parent != null)
                parent.UpdateProviderParamsFromTree(this, prov);
        }

        public override string GetToolTip()
        {
            return m_Type.ToString();
        }

        internal override void CreateMenuTree(MenuTree.Item item, MenuTree.EMode mode)
        {
            if (mode == MenuTree.EMode.Tree)
            {
                MenuTree.Item it = new MenuTree.Item();
                it.Text = PEMain.st.GetString(m_Type == EDiseqTypes.DT_MutltiSwitch ? EStrings.Device__Multiswitch : EStrings.Device__Switch);
                it.Tag = this;
                it.ImageIndex = MenuTree.EImages.Switch;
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
            PEMain.st.Dialogs.SwitchSettingsDlg(owner, this, result_action);
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteInt(key, "SwitchType", (int)m_Type);
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            m_Type = (EDiseqTypes)ini.ReadInt(key, "SwitchType", (int)m_Type);
            SetPortCountByType();
            base.Load(ini, key);
        }
    }
}
