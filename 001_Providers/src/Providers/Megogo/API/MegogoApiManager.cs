using System.Xml;
using Providers.OTTBase;
using Tools;

namespace Providers.Megogo.API
{
    /// <summary>
    /// Megogo partner API: the subscriber (g_UserID, the login) signs in through a partner
    /// (g_PartnerId) with a token (the password) and a signature, MD5 of subscriber, partner and
    /// token, that the channel list and stream requests carry too; the guide requests carry the
    /// session token of the login answer. The service that speaks this API is ObtaNix, so _m is
    /// the ObtaNix manager.
    /// </summary>
    internal class MegogoApiManager : ApiManagerBase
    {
        public static MegogoApiManager _m => Providers.ObtaNix.API.ObtaNixApiManager._m;

        /// <summary>
        /// Partner through which the subscribers sign in.
        /// </summary>
        internal string g_PartnerId = "";

        internal string g_UserID => GetLogin();

        internal string GetToken()
        {
            return GetPassword();
        }

        internal string GetSign()
        {
            return ApiCommand.CalculateMD5Hash(g_UserID + g_PartnerId + GetToken());
        }

        /// <summary>
        /// Scans from the current node to the end and keeps the last message ("error" when there
        /// is none).
        /// </summary>
        internal string ErrorXmlHelper(XmlReader reader)
        {
            string err = "error";
            do
            {
                if (reader.IsStartElement() && CfgString.ToLower(reader.Name) == "message")
                {
                    err = reader.ReadString();
                    m_Log.WriteLine("Message: " + err);
                }
            } while (reader.Read());
            return err;
        }

        protected override LoginBaseCommand MakeLoginCommand()
        {
            return new LoginCommand(this);
        }

        protected override GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
        {
            return new GetUrlCommand(this, prms, resultApi);
        }
    }
}
