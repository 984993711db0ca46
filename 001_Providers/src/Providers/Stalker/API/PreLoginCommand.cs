/*
 * Performs the Stalker handshake that login relies on. It requests a token, stores it in the
 * manager's m_Token, and reports success only when a non-empty token arrived without an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tools;

namespace Providers.Stalker.API
{
    class PreLoginCommand : OTTBase.PreLoginBaseCommand
    {
        private StalkerApiManager ApiManager
        {
            get { return (StalkerApiManager)ApiManagerBase; }
        }

        internal PreLoginCommand(OTTBase.ApiManagerBase manager)
            : base(manager)
        {
        }

        protected override string MakeUrl()
        {
            return string.Format(@"{0}/server/load.php?type=stb&action=handshake&prehash=false&JsHttpRequest=1-xml", ApiManager.GetStalkerAPIUrl());
        }

        public override Dictionary<string, string> GetExtHeaders()
        {
            // The handshake passes true for its headers, unlike the other Stalker requests.
            return ApiManager.GetExtHeaders(true);
        }

        protected override bool ParseResult(string text, out string err)
        {
            if (ApiManagerBase.m_Log.IsLogEnabled)
            {
                string fileName = Path.Combine(PEMain.st.InitParameters.LogsPath.GetPath(), string.Format("handshake {0}.json", DateTime.UtcNow.Ticks));
                File.WriteAllText(fileName, text);
            }

            err = "";
            string token = "";
            try
            {
                JsonReader reader = new JsonReader(text);
                while (reader.Read())
                {
                    if (reader.Token != JsonReader.EToken.String)
                        continue;

                    switch (CfgString.ToLower(reader.PropertyName))
                    {
                        // An error property fails the handshake at once and leaves m_Token
                        // unchanged.
                        case "error":
                            err = reader.Value;
                            return false;
                        case "token":
                        case "access_token":
                            token = reader.Value;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                err = "Crash in PreLoginCommand Xml parser";
                ApiManagerBase.m_Log.WriteLine("Crash in LoginCommand Xml parser " + ex.ToString());
                return false;
            }
            // The token is stored even when empty, overwriting any earlier one; LoginCommand uses
            // it as the starting session id.
            ApiManager.m_Token = token;
            return string.IsNullOrEmpty(err) && !string.IsNullOrEmpty(token);
        }
    }
}
