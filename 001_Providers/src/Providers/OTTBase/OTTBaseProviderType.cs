using BaseTypes;

namespace Providers.OTTBase
{
    /// <summary>
    /// Tuner of an OTT service: account data, API server address and the API manager that talks
    /// to the service.
    /// </summary>
    public abstract class OTTBaseProviderType : BaseNetProviderType
    {
        public string m_Login = "";
        public string m_Password = "";
        public string m_ParentPassword = "";
        public bool m_bUseHLS = false;
        private string m_ApiServerUrl = null;

        /// <summary>
        /// The API manager of the service learns its tuner here (the managers are static
        /// members of the tuner classes, so they exist already).
        /// </summary>
        public OTTBaseProviderType(DeviceIDWT baseDevID)
            : base(baseDevID)
        {
            ApiManagerBase api = GetApiManager();
            if (api != null)
                api.AttachProviderType(this);
        }

        /// <summary>
        /// The API manager of the service (one per service, shared by its tuners).
        /// </summary>
        internal abstract ApiManagerBase GetApiManager();

        public IProviderExtApi GetProviderExtApi()
        {
            return GetApiManager();
        }

        /// <summary>
        /// The provider of the TV channels of this tuner.
        /// </summary>
        public Provider GetTvProvider()
        {
            var list = GetProviders(EGetProvidersType.All);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// The API address in use: the one set by the user or the service default.
        /// </summary>
        public string ApiServerUrl
        {
            get { return string.IsNullOrEmpty(m_ApiServerUrl) ? GetDefaultApiServerUrl() : m_ApiServerUrl; }
            protected set { m_ApiServerUrl = value; }
        }

        /// <summary>
        /// Whether the options ask for the parental password of the account.
        /// </summary>
        public bool IsRequestParentPassword()
        {
            ApiManagerBase api = GetApiManager();
            return api != null && api.ProviderExtApi_IsNeedParentPassword();
        }

        /// <summary>
        /// Whether the service offers its streams as HLS too (option m_bUseHLS).
        /// </summary>
        public virtual bool IsNeedUseHLS()
        {
            return false;
        }

        protected virtual string GetDefaultApiServerUrl()
        {
            return "";
        }

        /// <summary>
        /// The server address the user may edit; null for services without a choice.
        /// </summary>
        public virtual string GetApiServerUrlOrNull()
        {
            return null;
        }

        public virtual void SetApiServerUrl(string s)
        {
            m_ApiServerUrl = s;
        }

        /// <summary>
        /// Servers offered for choice (with names in GetApiServerNamesCasesOrNull), or null.
        /// </summary>
        public virtual string[] GetApiServerUrlCasesOrNull()
        {
            return null;
        }

        public virtual string[] GetApiServerNamesCasesOrNull()
        {
            return null;
        }

        public virtual string GetSiteUrl()
        {
            return "";
        }

        /// <summary>
        /// Name of the service's guide source in the EPG relations.
        /// </summary>
        public virtual string GetEpgAliasID()
        {
            return "";
        }

        public virtual EpgAliasFileID GetEpgSourceFileID()
        {
            return new EpgAliasFileID(GetEpgAliasID());
        }

        /// <summary>
        /// Base address for relative logo paths of the service: scheme and host of the API server.
        /// </summary>
        public string GetLogosRootUrl()
        {
            string url = ApiServerUrl;
            return string.IsNullOrEmpty(url) ? "" : Tools.MyUrl.GetUrlWithoutDirectory(url);
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteString(key, "Login", m_Login);
            ini.WriteString(key, "Password", m_Password);
            ini.WriteString(key, "ParentPassword", m_ParentPassword);
            ini.WriteBool(key, "UseHLS", m_bUseHLS);
            ini.WriteString(key, "ApiServer", m_ApiServerUrl ?? "");
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            m_Login = ini.ReadString(key, "Login", m_Login);
            m_Password = ini.ReadString(key, "Password", m_Password);
            m_ParentPassword = ini.ReadString(key, "ParentPassword", m_ParentPassword);
            m_bUseHLS = ini.ReadBool(key, "UseHLS", m_bUseHLS);
            string s = ini.ReadString(key, "ApiServer", "");
            m_ApiServerUrl = string.IsNullOrEmpty(s) ? null : s;
            base.Load(ini, key);
        }
    }
}
