/*
 * Turns one TV-sources template into a provider type. The constructor builds it a fixed list of
 * TemplateM3uListProvider objects, one for each URL entry. Each provider's device ID combines the
 * entry's ID with the parent device's SubID and tuner type. The per-entry Enabled2 flag lives on
 * the template's UrlItem objects. Load reads that flag, using DefaultEnabled as the fallback, and
 * Save writes it back. GetProviders and the startup hook use the same flag to filter the list.
 */
using System.Collections.Generic;
using ProvidersEngine;
using BaseTypes;
using Providers.Devices;
using BaseEngine.DeviceInfo;
using Providers.TvSourcesTemplates;
using Providers.Satellite;

namespace Providers
{
    public class TemplateM3uListProviderType : IptvProviderType
    {
        Providers.TvSourcesTemplates.TvSourcesTemplate m_Template;
        /// <summary>
        /// Filled only in the constructor. No member shown here adds to this list or removes from
        /// it later.
        /// </summary>
        List<TemplateM3uListProvider> _Providers=new List<TemplateM3uListProvider>();

        public TemplateM3uListProviderType(DeviceIDWT devID, Providers.TvSourcesTemplates.TvSourcesTemplate t)
            : base(devID)
        {
            m_Template = t;

            // The constructor reads t.Urls directly, so t must not be null, even though other
            // members test m_Template for null.
            foreach (Providers.TvSourcesTemplates.TvSourcesTemplate.UrlItem item in t.Urls)
            {
                // Only the first part of the ID comes from the entry. For example, an entry with
                // ID 7 under a parent with SubID 2 gives a provider ID of (7, 2, parent tuner
                // type).
                DeviceIDWT li_deviceIDW = new DeviceIDWT(item.ID, devID.SubID, devID.m_TunerType);
                TemplateM3uListProvider provider = new TemplateM3uListProvider(li_deviceIDW, this, t, item);
                _Providers.Add(provider);
            }
        }

        public string WebSite {
            get { return m_Template == null ? "" : m_Template.Site; }
        }

        public Providers.TvSourcesTemplates.TvSourcesTemplate Template
        {
            get { return m_Template; }
        }
        public override List<Provider> GetProviders(EGetProvidersType type)
        {
            List<Provider>  a = new List<Provider>();

            foreach (TemplateM3uListProvider provider in _Providers)
            {
                // Providers whose entry has Enabled2 false are skipped unless the Disabled bit is
                // set in type. When that bit is set, every provider is returned whatever its flag.
                if ((type & EGetProvidersType.Disabled) == 0)
                {
                    if (!provider.TemplateItem.Enabled2)
                    {
                        continue;
                    }
                }
                a.Add(provider);
            }
            return a;
        }


        public override string GetCaption()
        {
            return m_Template == null ? "" : m_Template.Caption;
        }

        public override bool IsNeedSubItemsInTree()
        {
            return false;
        }

        public override bool IsPossibleMoreOneProviders()
        {
            return false;
        }

        public override bool IsRequestSetup()
        {
            return false;
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);

            // Writes one bool per entry under the given section key, named after the entry's ID.
            // For example, entry 5 is stored as Item_Enabled_5, and Load reads the same name back.
            foreach(Providers.TvSourcesTemplates.TvSourcesTemplate.UrlItem item in m_Template.Urls)
            {
                ini.WriteBool(key, "Item_Enabled_" + item.ID.ToString(), item.Enabled2);
            }
        }
        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
             
            foreach (Providers.TvSourcesTemplates.TvSourcesTemplate.UrlItem item in m_Template.Urls)
            {                
                item.Enabled2 = ini.ReadBool(key, "Item_Enabled_" + item.ID.ToString(), item.DefaultEnabled);
            }
        }

		public override void StartupInitSettingsAndUpdateProvidersIfNeed(List<Provider> UpdatedProviders)
		{
			// Providers are queued for update only when EnabledNetDevicesList reports a first load
			// for this device ID. In that case each enabled provider is appended to the caller's
			// list, which is never cleared here.
			if(EnabledNetDevicesList.IsFirstDeviceLoad(GetDeviceID(),true))
			{
				foreach (TemplateM3uListProvider provider in _Providers)
				{
					if (provider.TemplateItem.Enabled2) UpdatedProviders.Add(provider);
				}
			}
		}
    }
}
