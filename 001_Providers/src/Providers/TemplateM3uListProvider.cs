/*
 * Wraps one URL entry of a TV-sources template as an IPTV provider. The template and entry given
 * to the constructor are kept, and the entry's data is copied into the provider's URL, caption,
 * EPG sources and radio flag. The copy runs from SetDefault and again after every Load, so
 * template data is applied on top of whatever the base class read from the config file.
 */
using System;
using BaseTypes;
using ProvidersEngine;
using Providers;
using Tools;
using BaseEngine;
using ExchangeHub;
using Providers.TvSourcesTemplates;
namespace Providers
{
    public class TemplateM3uListProvider : IptvProvider
    {
        Providers.TvSourcesTemplates.TvSourcesTemplate m_Template;
        Providers.TvSourcesTemplates.TvSourcesTemplate.UrlItem m_TemplateItem;
        public TemplateM3uListProvider(DeviceIDWT dev, ProviderType pt, Providers.TvSourcesTemplates.TvSourcesTemplate t, Providers.TvSourcesTemplates.TvSourcesTemplate.UrlItem item)
            : base(dev, pt)
        {
            m_Template = t;
            m_TemplateItem = item;
            SetDefault();
        }

        internal Providers.TvSourcesTemplates.TvSourcesTemplate.UrlItem TemplateItem
        {
            get { return m_TemplateItem; }
        }

        public override string GetCaption()
        {
            return base.GetCaption();
        }
        protected override void SetDefault()
        {
            base.SetDefault();
            GetFromTemplate();
        }
        /// <summary>
        /// The guard tests only m_Template, so whenever a template is given the entry must be
        /// non-null as well. The caption falls back to the template's caption when the entry's own
        /// caption is null or empty.
        /// </summary>
        void GetFromTemplate()
        {
            if (m_Template != null)
            {
                SetUrl(m_TemplateItem.Url);
                SetCaption(String.IsNullOrEmpty(m_TemplateItem.Caption) ? m_Template.Caption : m_TemplateItem.Caption);
                // Both guide URLs of the entry are offered through the IfNew call because this
                // method runs again after every Load.
                AddEpgSourceUrlIfNew(m_TemplateItem.GuideUrl1);
                AddEpgSourceUrlIfNew(m_TemplateItem.GuideUrl2);
                this.m_bImportChannelsAsRadio = m_TemplateItem.IsRadioList;
            }
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
            // Runs after base.Load, so the template's URL, caption and radio flag replace the
            // stored ones.
            GetFromTemplate();
        }

        public string GetComment()
        {
            // Returns an empty string rather than null when no entry is attached.
            return m_TemplateItem == null ? "" : m_TemplateItem.Comment;
        }
    }

}
