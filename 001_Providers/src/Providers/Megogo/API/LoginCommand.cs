/*
 * Signs in through a partner authorization request and takes the session token from a JSON reply.
 */
using System;

namespace Providers.Megogo.API
{
    /// <summary>
    /// Megogo sign-in built on the Cydanor login command, replacing only the request URL, the reply
    /// parsing and the error helper.
    /// </summary>
    class LoginCommand : Providers.CydanorTV.API.LoginCommand
    {
        internal LoginCommand(OTTBase.ApiManagerBase manager)
            : base(manager)
        { }

        protected override string MakeUrl()
        {
            MegogoApiManager m = (MegogoApiManager)ApiManagerBase;
            string token = m.GetToken();
            string sign = m.GetSign();
            string login = m.g_UserID;
            // The user id and token are percent-escaped, while the partner id and signature are
            // inserted as they are.
            string url = string.Format("{0}/auth/by_partners?isdn={1}&partner_key={2}&token={3}&sign={4}",
                ApiManagerBase.GetProviderType().ApiServerUrl,
                Uri.EscapeDataString(login),
                m.g_PartnerId,
                Uri.EscapeDataString(token),
                sign);
            return url;
        }

        /// <summary>
        /// An empty reply fails at once. Otherwise every string property is scanned, and a reply
        /// with neither message nor token gives a session with no token.
        /// </summary>
        protected override Providers.OTTBase.Session ParseResult(string text, out string err)
        {
            if (string.IsNullOrEmpty(text))
            {
                err = "Error!";
                return null;
            }

            err = "";
            Providers.OTTBase.Session sess = new Providers.OTTBase.Session();
            try
            {
                Tools.JsonReader reader = new Tools.JsonReader(text);

                while (reader.Read())
                {
                    Tools.JsonReader.EToken tok = reader.Token;
                    switch (tok)
                    {
                        case Tools.JsonReader.EToken.String:
                            {
                                switch (Tools.CfgString.ToLower(reader.PropertyName))
                                {
                                    case "result":
                                        {
                                            ApiManagerBase.m_Log.WriteLine("Result: " + reader.Value);
                                        }
                                        break;
                                    case "message":
                                        {
                                            err = reader.Value;
                                            ApiManagerBase.m_Log.WriteLine("Message: " + err);
                                            // A message drops the session, so a token that comes
                                            // after it is ignored, and one that came before it is
                                            // lost with the session.
                                            sess = null;
                                        }
                                        break;
                                    case "token":
                                        if (sess != null)
                                            sess.m_Token = reader.Value;
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                err = "Crash in LoginCommand Xml parser";
                ApiManagerBase.m_Log.WriteLine("Crash in LoginCommand Xml parser " + ex.ToString());
                return null;
            }

            return sess;
        }
        /// <summary>
        /// Error parsing is delegated to this provider's manager instead of the inherited login's
        /// handling.
        /// </summary>
        protected override string ErrorXmlHelper(System.Xml.XmlReader reader)
        {
            return ((MegogoApiManager)ApiManagerBase).ErrorXmlHelper(reader);
        }
    }
}
