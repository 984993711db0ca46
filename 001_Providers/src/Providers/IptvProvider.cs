using BaseTypes;

namespace Providers
{
    /// <summary>
    /// IPTV client provider: a playlist URL (or a scan for BlindSearchIPTVProvider) with a caption
    /// the user may change; _DEFAULT_NAME (when empty, the source's caption) is shown while no
    /// caption is set.
    /// </summary>
    public class IptvProvider : CustomListProvider
    {
        protected string _DEFAULT_NAME = "IPTV";
        private string m_Caption = null;

        public IptvProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
            ApplyEditionDefaults();
        }

        /// <summary>
        /// The caption, playlist and guide an edition presets (IptvProviderType.g_Default*).
        /// </summary>
        void ApplyEditionDefaults()
        {
            if (!string.IsNullOrEmpty(IptvProviderType.g_DefaultCaption))
                _DEFAULT_NAME = IptvProviderType.g_DefaultCaption;
            m_Url = IptvProviderType.g_DefaultM3uUrl ?? "";
            if (!string.IsNullOrEmpty(IptvProviderType.g_DefaultGuideUrl))
                m_XmlTvLink1.Url = IptvProviderType.g_DefaultGuideUrl;
        }

        /// <summary>
        /// False for providers that find their channels without a playlist URL.
        /// </summary>
        public virtual bool IsProviderHaveUrl()
        {
            return true;
        }

        public void SetCaption(string caption)
        {
            m_Caption = caption;
        }

        public override string GetCaption()
        {
            return !string.IsNullOrEmpty(m_Caption) ? m_Caption : string.IsNullOrEmpty(_DEFAULT_NAME) ? base.GetCaption() : _DEFAULT_NAME;
        }

        public override bool IsUserCaption()
        {
            return true;
        }

        public override bool IsRequestSetup()
        {
            return IsProviderHaveUrl() && string.IsNullOrEmpty(m_Url);
        }

        /// <summary>
        /// Back to an empty list: no URL, caption or guide links (but the edition's presets).
        /// </summary>
        protected virtual void SetDefault()
        {
            m_Url = "";
            m_Caption = null;
            m_XmlTvLink1 = new XmlTvLink();
            m_XmlTvLink2 = new XmlTvLink();
            m_Codepage = 0;
            m_bImportChannelsAsRadio = false;
            ApplyEditionDefaults();
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteString(key, "ProvCaption", m_Caption ?? "");
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
            string c = ini.ReadString(key, "ProvCaption", "");
            m_Caption = string.IsNullOrEmpty(c) ? null : c;
        }
    }
}
