using System.Xml;
using Tools;

namespace Providers.SovokTV.API
{
    /// <summary>
    /// Sovok login differs from Cydanor only in its URL and in how error replies are read.
    /// </summary>
    class LoginCommand : CydanorTV.API.LoginCommand
    {
        internal LoginCommand(OTTBase.ApiManagerBase manager)
            : base(manager)
        {
        }

        protected override string MakeUrl()
        {
            // Login and password are URL-encoded into the query string.
            return string.Format(@"{0}/login?login={1}&pass={2}", ApiManagerBase.GetProviderType().ApiServerUrl,
                    System.Uri.EscapeDataString(ApiManagerBase.GetLogin()), System.Uri.EscapeDataString(ApiManagerBase.GetPassword()));
        }

        protected override string ErrorXmlHelper(XmlReader reader)
        {
            return ((Providers.SovokTV.SovokTvApiManager)ApiManagerBase).ErrorXmlHelper(reader);
        }
    }
}
