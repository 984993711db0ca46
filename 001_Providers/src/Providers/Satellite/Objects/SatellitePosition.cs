using System.Collections.Generic;
using ProvidersEngine;

namespace Providers.Satellite.Objects
{
    /// <summary>
    /// Leaf of the satellite tree: one orbital position received through the LNB, switch and
    /// positioner above it. It owns the SatelliteTunerProvider of that position.
    /// </summary>
    public class SatellitePosition : TvSourceItem
    {
        private SatelliteTunerProvider m_Provider;

        public SatellitePosition(TvSourceItem parent, int positionX10, int alias)
            : base(parent)
        {
            m_Provider = new SatelliteTunerProvider(FindTuner(parent), this, positionX10, alias);
        }

        /// <summary>
        /// The tuner above parent, or null while the item is not in a tree.
        /// </summary>
        private static ProviderType FindTuner(TvSourceItem it)
        {
            while (it != null && it.GetID() != EObjID.Tuner)
                it = it.GetParent();
            return it as ProviderType;
        }

        public SatelliteTunerProvider Provider => m_Provider;

        public int PositionX10 => m_Provider.ProviderParams.m_AngularPositionX10;

        public void SetPosition(int positionX10)
        {
            m_Provider.ProviderParams.m_AngularPositionX10 = (ushort)positionX10;
        }

        /// <summary>
        /// The caption of the position as the tree shows it (satellite name and position).
        /// </summary>
        public string GetCaption()
        {
            return m_Provider.GetCaption();
        }

        public override EObjID GetID()
        {
            return EObjID.SatPosition;
        }

        public override void GetProviders(List<Provider> list, EGetProvidersType type)
        {
            if ((type & EGetProvidersType.NormalProviders) != 0)
                list.Add(m_Provider);
        }

        /// <summary>
        /// Clears the DiSEqC slots of the provider, then lets every item above fill in its part of
        /// the provider parameters (LNB, switch port, positioner, tuner).
        /// </summary>
        public override void UpdateProviderParamsFromTree(TvSourceItem child, Provider prov)
        {
            BaseEngine.ProviderParams pp = prov.ProviderParams;
            for (int i = 0; i < pp.m_DiseqDevices.Length; i++)
            {
                pp.m_DiseqDevices[i].m_Type = BaseTypes.EDiseqTypes.DT_NONE;
                pp.m_DiseqDevices[i].m_PortOrPosition = 0;
            }
            TvSourceItem parent = GetParent();
            if (parent != null)
                parent.UpdateProviderParamsFromTree(this, prov);
        }

        public override string GetToolTip()
        {
            return m_Provider.GetToolTip();
        }

        internal override void CreateMenuTree(MenuTree.Item item, MenuTree.EMode mode)
        {
            MenuTree.Item it = new MenuTree.Item();
            it.Text = m_Provider.GetCaption();
            it.Tag = m_Provider;
            it.ImageIndex = MenuTree.EImages.Satellite;
            item.Nodes.Add(it);
        }

        public override void ShowDialog(MyDialogOwner owner, DialogResultAction result_action)
        {
            m_Provider.ShowDialog(owner, result_action);
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteInt(key, "Position", m_Provider.ProviderParams.m_AngularPositionX10);
            ini.WriteInt(key, "Alias", m_Provider.m_Alias);
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
            m_Provider.ProviderParams.m_AngularPositionX10 = (ushort)ini.ReadInt(key, "Position", m_Provider.ProviderParams.m_AngularPositionX10);
            m_Provider.m_Alias = ini.ReadInt(key, "Alias", m_Provider.m_Alias);
        }
    }
}
