using System.Collections.Generic;
using NoPCL;
using BaseTypes;

namespace Providers
{
    /// <summary>
    /// Groups the Internet TV and radio lists under one provider type. The constructor makes a
    /// provider for each known list ID that is a user list, a basic list or the demo list, or that
    /// has a local file, and then applies default enabled flags. Save and Load persist each list's
    /// enabled flag and the buffering time under one section key. GetProviders filters the lists by
    /// category, DllID and enabled state.
    /// </summary>
    public class InternetTVProviderType : ProviderType
    {
        int m__BufferingInMs;

        /// <summary>
        /// The setter copies the value into every list provider's ProviderParams, so both
        /// SetDefault and Load propagate buffering to the lists.
        /// </summary>
        public int m_BufferingInMs
        {
            get { return m__BufferingInMs; }
            set
            {
                m__BufferingInMs = value;
                foreach (InternetTVProvider l in m_Lists)
                    l.ProviderParams.m_BufferingInMs = value;
            }
        }

        /// <summary>
        /// False at once when NetProviders reports empty URLs. Otherwise true only if some enabled
        /// InternetTVProvider in the global provider list is not a user list.
        /// </summary>
        public static bool IsAnyItvProvidersEnabled
        {
            get
            {
                if (Providers.Devices.NetProviders.IsItvUrlsEmpty)
                    return false;

                List<Provider> lst = ProvidersManager._m.GetProviders();
                foreach (Provider p in lst)
                {
                    if ((p is InternetTVProvider) && ((InternetTVProvider)p).Enabled)
                    {
                        if (!IsUserList(p.GetDeviceID()))
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Accepts only lists whose device DllID is 1, 2 or 3; other lists are skipped in the
        /// startup check and in normal-provider lookups.
        /// </summary>
        public static bool IsNotSkipThisProviderInAndroid(InternetTVProvider prov)
        {
            ushort dllID = prov.GetDeviceID().DllID;
            return dllID == 1 || dllID == 2 || dllID == 3;
        }
	    List<InternetTVProvider> m_Lists = new List<InternetTVProvider>();
	    public InternetTVProviderType() : base(Providers.Devices.VirtualDevID.g_BaseInternetTVDeviceID)
	    {
            foreach (string name in Providers.InternetTV.ListIDManager.g_ListIDArray)
            {
                PclFile fileList = Providers.InternetTV.ItvFormat.GetListFileName(name);
                // Lists without a local file are still created when they are user, basic or
                // "ShortDemo" lists; fileList is null-checked before IsExists is called.
                if (IsUserList(name) || IsBasicList(name) || name == "ShortDemo" || (fileList!=null && fileList.IsExists()) )
                    m_Lists.Add(new InternetTVProvider(Providers.InternetTV.ListIDManager.GetVirtualDeviceID(name), this, name));
            }
		    // Must run after every list exists, because it sets each list's Enabled flag and then
		    // the buffering value, which the setter copies into each list.
		    SetDefault();
	    }

        override public void StartupInitSettingsAndUpdateProvidersIfNeed(List<Provider> UpdatedProviders)
	    {
		    foreach(InternetTVProvider ip in m_Lists)
		    {
                if (IsNotSkipThisProviderInAndroid(ip))
                {
                    // Adds a list to UpdatedProviders when its MD5 check reports a change; lists
                    // that fail the DllID test are never checked.
                    if (Providers.InternetTV.ItvFormat._m.IsUpdateMd5AndDetectIfChanged(ip.ListID))
                        UpdatedProviders.Add(ip);
                }
		    }
	    }

        public override bool IsNeedSubItemsInTree(){ 
		    return false; 
	    }

	    /// <summary>
	    /// User lists are returned only when User is requested. Other lists need NormalProviders
	    /// and must pass the DllID test, and a disabled one is left out unless Disabled is also
	    /// requested. Example: NormalProviders alone returns the enabled non-user lists with DllID
	    /// 1 to 3.
	    /// </summary>
	    public override List<Provider> GetProviders(EGetProvidersType type)
        {
		    List<Provider> lst = new List<Provider>();

		    foreach (InternetTVProvider ip in m_Lists)
		    {
			    if (IsUserList(ip.ListID))
			    {
				    if ( (type&EGetProvidersType.User) == EGetProvidersType.User )
					    lst.Add(ip);
			    }
			    else if ((type & EGetProvidersType.NormalProviders) == EGetProvidersType.NormalProviders)
			    {
                    if (IsNotSkipThisProviderInAndroid(ip))
                    {
                        if (ip.Enabled || (type & EGetProvidersType.Disabled) == EGetProvidersType.Disabled)
                        {
                            lst.Add(ip);
                        }
                    }
			    }
		    }
		    return lst;
	    }

        public static bool IsUserList(DeviceID deviID)
        {
            return deviID.Compare(Providers.Devices.VirtualDevID.g_InternetTVUserDeviceID.m_ID) == 0 
                || deviID.Compare(Providers.Devices.VirtualDevID.g_InternetTVMyHtmlDeviceID.m_ID) == 0;
        }
        public static bool IsUserList(string listID)
        {
            return listID == "user" || listID == "MyHtml";
        }
        public static bool IsBasicList(string listID)
        {
            return listID == "InternetRadio" || listID == "InternetTV";
        }

        override public string GetCaption()
        {
            return "Internet TV and Radio";
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            // Keeps ini and key in the static fields before writing, as Load does.
            _IniKeyName = key;
            _Ini = ini;
            base.Save(ini, key);

            // save all providers
            foreach (InternetTVProvider p in m_Lists)
            {
                ini.WriteBool(key, p.IniEnabledName, p.Enabled);
            }
            ini.WriteInt(key, "BufferingInMS", m_BufferingInMs);
        }
        void SetDefault()
        {
            foreach (InternetTVProvider p in m_Lists)
            {
                // Defaults: Adult and InternetTV are off, Premium is on only in the pro version,
                // and every other list is on. Load later replaces these with stored values.
                switch (p.ListID)
                {
                    case "Adult":
                        p.Enabled = false;
                        break;
                    case "Premium":
                        p.Enabled = PEMain.st.InitParameters.bIsProVersion;
                        break;
                    case "InternetTV":
                        p.Enabled = false;
                        break;
                    default:
                        p.Enabled = true;
                        break;
                }
            }
            m_BufferingInMs = 3000;
        }
        static ProvidersConfigFile _Ini = null;
        static string _IniKeyName = null;
        internal override void Load(ProvidersConfigFile ini, string key)
        {
            _Ini = ini;
            _IniKeyName = key;
            base.Load(ini, key);

            // load  all providers
            foreach (InternetTVProvider p in m_Lists)
            {
                // The current flag is the fallback, so a list with no stored key keeps its
                // SetDefault value.
                p.Enabled = ini.ReadBool(key, p.IniEnabledName, p.Enabled);
            }
            m_BufferingInMs = ini.ReadInt(key, "BufferingInMS", m_BufferingInMs);
        }

        /// <summary>
        /// Does nothing unless a provider exists for the user-list device. It then asks each
        /// enabled normal list of that provider's type for refresh tasks and queues them all in one
        /// AddTasks call.
        /// </summary>
        public static void UpdateProvidersAfterNewListFile()
        {
            Provider p = ProvidersManager._m.FindProviderForDeviceID(Providers.Devices.VirtualDevID.g_InternetTVUserDeviceID.m_ID);
            if (p != null)
            {
                ProviderType pt = p.GetProviderType();
                List<Provider> prov = pt.GetProviders(EGetProvidersType.NormalProviders);
                List<ExchangeHub.Task> tasks = new List<ExchangeHub.Task>();

                foreach (Provider pr in prov)
                {
                    pr.ScanOrUpdate(null, tasks, false);
                }
                ExchangeHub.TaskManager._m.AddTasks(tasks);
            }
        }
    }
}
