/*
 * Provider-specific API manager. It supplies the provider type and a cached MAC string, extracts
 * an error message and code from XML replies, and creates the login, logout, URL, get-settings and
 * set-settings commands that the base manager runs. One shared static instance is used by this
 * provider's commands and its film-library source.
 */
using System;
using Tools;
using System.Xml;
using Providers.OTTBase;

namespace Providers.CydanorTV
{
    /// <summary>
    /// Cydanor API manager; one shared instance is kept in g_CydanorApi and the provider type is
    /// held in a static field shared by all instances.
    /// </summary>
    class ApiManager : ApiManagerBase
    {
        public static ApiManager g_CydanorApi = new ApiManager();
        public override OTTBaseProviderType GetProviderType()
        {
            return g_ProviderType;
        }

        /// <summary>
        /// The field is static, so setting the provider type through any instance changes what
        /// GetProviderType returns for every instance.
        /// </summary>
        static CydanorTvProviderType g_ProviderType = null;
        protected override void SetProviderType(Providers.OTTBase.OTTBaseProviderType prov)
        {
            g_ProviderType = (CydanorTvProviderType)prov;
        }

        string _MAC = null;
        /// <summary>
        /// The MAC string is computed on first read and cached, so later reads return the same
        /// string without calling the network helper again.
        /// </summary>
        internal string MAC
        {
            get
            {
                if (_MAC == null)
                    _MAC = Tools.NetworkFunctions.GetMAC("00000000000000000000000000000000");
                return _MAC;
            }
        }

        internal string ErrorJsonHelper(JsonReader reader, out int code)
        {
            string err = "error";
            code = 0;
            return err;
        }
        /// <summary>
        /// Reads from the current node to the end of the reply and logs each message and code it
        /// meets. It keeps the last of each, so with no such elements the text stays "error" and
        /// the code stays 0. The caller's reader is exhausted afterwards.
        /// </summary>
        internal string ErrorXmlHelper(XmlReader reader, out int code)
        {
            string err = "error";
            code = 0;
            do
            {
                if (reader.IsStartElement())
                {
                    switch (CfgString.ToLower(reader.Name))
                    {
                        case "message":
                            {
                                err = (reader.ReadString());
                                m_Log.WriteLine("Message: " + err);
                            }
                            break;
                        case "code":
                            {
                                code = Tools.MyStrings.SafeToInt(reader.ReadString());
                                m_Log.WriteLine("Code: " + code.ToString());
                            }
                            break;
                    }

                }
            } while (reader.Read());
            return err;
        }

        internal string ErrorJsonHelper(JsonReader reader)
        {
            int d;
            return ErrorJsonHelper(reader, out d);
        }
        internal string ErrorXmlHelper(XmlReader reader)
        {
            int d;
            return ErrorXmlHelper(reader, out d);
        }

        protected override LoginBaseCommand  MakeLoginCommand()
        {
            return new Providers.CydanorTV.API.LoginCommand(this);
        }

        protected override LogoutBaseCommand MakeLogoutCommand()
        {
            return new Providers.CydanorTV.API.LogoutCommand(this);
        }

        protected override GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
        {
            return new Providers.CydanorTV.API.GetUrlCommand(this, prms, resultApi);
        }

        protected override Providers.OTTBase.GetSettingsBaseCommand MakeGetSettingsCommand(Providers.OTTBase.OTTBaseProvider.OnReceiveSettinsEventHandler proc)
        {
            return new Providers.CydanorTV.API.GetSettingsCommand(this, proc);
        }

        /// <summary>
        /// When the constructor sets bNeedLogout to false, null is returned instead of the command,
        /// so the base manager receives no set-settings command in that case.
        /// </summary>
        protected override SetSettingsBaseCommand MakeSetSettingsCommand(Providers.OTTBase.SessionSettings ss, bool bUpdateListAfterSettings)
        {
            bool bNeedLogout;
            Providers.CydanorTV.API.SetSettingsCommand cmd = new Providers.CydanorTV.API.SetSettingsCommand(this, ss, out bNeedLogout, bUpdateListAfterSettings);
            if (!bNeedLogout)
                cmd = null;
            return cmd;
        }
    }
}
