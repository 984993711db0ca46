/*
 * Logs in to a Stalker portal after the handshake. With a login set, it sends do_auth with the
 * escaped login and password. Without one, it only asks for the profile and keeps the handshake
 * token as the session id. ParseResult builds the Session from the reply, using a returned token
 * in place of the handshake one, and returns null when the reply shows no successful login.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Tools;

namespace Providers.Stalker.API
{
    class LoginCommand : OTTBase.LoginBaseCommand
    {
        private StalkerApiManager ApiManager
        {
            get { return (StalkerApiManager)ApiManagerBase; }
        }

        internal LoginCommand(OTTBase.ApiManagerBase manager)
            : base(manager)
        {
        }

        protected override string MakeUrl()
        {
            string url = "";
            // An empty login skips authentication, and ParseResult then accepts any reply.
            if (ApiManagerBase.GetLogin() != "")
            {
                url = string.Format(@"{0}/server/load.php?type=stb&action=do_auth&login={1}&password={2}&device_id={3}&device_id2=&JsHttpRequest=1-xml",
                    ApiManager.GetStalkerAPIUrl(), Uri.EscapeDataString(ApiManagerBase.GetLogin()), Uri.EscapeDataString(ApiManagerBase.GetPassword()), "");
            }
            else
            {
                url = string.Format(@"{0}/server/load.php?type=stb&action=get_profile&JsHttpRequest=1-xml", ApiManager.GetStalkerAPIUrl());
            }
            return url;
        }

        public override Dictionary<string, string> GetExtHeaders()
        {
            return ApiManager.GetExtHeaders(false);
        }

        public override string GetPostRequestContextType()
        {
            // Content type reported for a request body.
            return "application/x-www-form-urlencoded";
        }

        protected override string GetDebugXmlText()
        {
            return "";
        }

        protected virtual string ErrorXmlHelper(XmlReader reader)
        {
            return "";
        }

        protected override OTTBase.Session ParseResult(string text, out string err)
        {
            err = "";
            OTTBase.Session session = new OTTBase.Session();
            // Starts from the token that PreLoginCommand stored, so a successful reply without a
            // token still leaves a session id.
            session.m_SID = ApiManager.m_Token;

            if (ApiManagerBase.m_Log.IsLogEnabled)
            {
                string fileName = Path.Combine(PEMain.st.InitParameters.LogsPath.GetPath(), string.Format("login {0}.json", DateTime.UtcNow.Ticks));
                File.WriteAllText(fileName, text);
            }

            if (ApiManagerBase.GetLogin() == "")
                return session;

            // With a login set, an empty reply counts as a failure.
            if (string.IsNullOrEmpty(text))
            {
                err = "Error!";
                return null;
            }

            // Properties are read in order, and each text, token or access_token entry sets this
            // flag again, so the last one decides.
            bool loggedIn = false;
            try
            {
                JsonReader reader = new JsonReader(text);
                while (reader.Read())
                {
                    if (reader.Token != JsonReader.EToken.String)
                        continue;

                    switch (CfgString.ToLower(reader.PropertyName))
                    {
                        case "text":
                            // The text value holds an embedded JSON string. For {"error":"bad"},
                            // pos is 1 and moves 8 places to the value's opening quote at 9; the
                            // closing quote is found at 13, and err becomes "bad". A quoted error
                            // at index 0 is not treated as an error.
                            int pos = reader.Value.IndexOf("\"error\"");
                            if (pos > 0)
                            {
                                loggedIn = false;
                                pos += 8;
                                pos = reader.Value.IndexOf('"', pos);
                                if (pos > 0)
                                {
                                    int end = reader.Value.IndexOf('"', pos + 1);
                                    if (end > 0)
                                    {
                                        err = reader.Value.Substring(pos + 1, end - pos - 1).Trim();
                                    }
                                }
                            }
                            else
                            {
                                loggedIn = true;
                            }
                            ApiManagerBase.m_Log.WriteLine("Login " + loggedIn.ToString());
                            ApiManagerBase.m_Log.WriteLine(reader.Value);
                            break;
                        case "error":
                            // A non-empty error property ends parsing at once with no session.
                            if (reader.Value != "")
                            {
                                err = reader.Value;
                                return null;
                            }
                            break;
                        case "token":
                        case "access_token":
                            loggedIn = true;
                            session.m_SID = reader.Value;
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
            // Returns the session only if the reply showed a login.
            return loggedIn ? session : null;
        }
    }
}
