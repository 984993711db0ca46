/*
 * A dish motor node in the tree of signal-source items. It has one port for the item below it.
 * When provider parameters are gathered from the tree, it claims the first free DiSEqC slot and
 * then passes the call up to its parent. It also adds its own node to the menu tree and opens its
 * settings dialog.
 */
using System.Collections.Generic;
using BaseTypes;
using ProvidersEngine;

namespace Providers.Satellite.Objects
{
    /// <summary>
    /// A DiSEqC 1.2 / USALS dish motor; its port holds the LNB on the dish, and the position sent
    /// to it is the orbital position of the provider.
    /// </summary>
    public class Positioner : TvSourceItem
    {
        private TvSourceItem m_Port = null;

        public Positioner(TvSourceItem parent)
            : base(parent)
        {
        }

        public override EObjID GetID()
        {
            return EObjID.Positioner;
        }

        public override int GetPortCount()
        {
            return 1;
        }

        public override TvSourceItem GetPort(int idx)
        {
            return idx == 0 ? m_Port : null;
        }

        public override void SetPort(int idx, TvSourceItem child)
        {
            if (idx == 0)
                m_Port = child;
        }

        public override void UpdateProviderParamsFromTree(TvSourceItem child, Provider prov)
        {
            BaseEngine.ProviderParams pp = prov.ProviderParams;
            for (int i = 0; i < pp.m_DiseqDevices.Length; i++)
            {
                // The first DT_NONE slot is taken and the loop stops, so one pass adds at most one
                // positioner entry. If every slot is used, nothing is added and the call still
                // goes on to the parent.
                if (pp.m_DiseqDevices[i].m_Type == EDiseqTypes.DT_NONE)
                {
                    pp.m_DiseqDevices[i].m_Type = EDiseqTypes.Positioner;
                    pp.m_DiseqDevices[i].m_PortOrPosition = pp.m_AngularPositionX10;
                    break;
                }
            }
            TvSourceItem parent = GetParent();
            if (parent != null)
                parent.UpdateProviderParamsFromTree(this, prov);
        }

        internal override void CreateMenuTree(MenuTree.Item item, MenuTree.EMode mode)
        {
            // Only Tree mode inserts a node of its own; other modes let the base add children
            // straight under the given item.
            if (mode == MenuTree.EMode.Tree)
            {
                MenuTree.Item it = new MenuTree.Item();
                it.Text = PEMain.st.GetString(EStrings.Device__Positioner);
                it.Tag = this;
                it.ImageIndex = MenuTree.EImages.Positioner;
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
            PEMain.st.Dialogs.DiseqPositionerDlg(owner, this, result_action);
        }
    }
}
