/*
 * Holds the Stalker portal session data and builds the common parts of its requests: the API base
 * URL from the provider type, the headers each command sends, and the parse of an XML error reply.
 * The login, pre-login and link commands it creates share this instance, and m_Token is sent as
 * the bearer token in later headers.
 */
using System.Collections.Generic;
using System.Xml;
using Providers.OTTBase;
using Providers.Stalker.API;
using Tools;

namespace Providers.Stalker
{
	internal class StalkerApiManager : ApiManagerBase
	{
		public string m_Token;

		/// <summary>
		/// This is the prefix that MakeChannel in StalkerVodSource puts before a title's command to
		/// form a channel URL.
		/// </summary>
		internal const char TMP_LINK_MARKER = '#';


		private StalkerProviderType m_ProviderType;

		public override OTTBaseProviderType GetProviderType()
		{
			return m_ProviderType;
		}

		internal string _AdultID = "";
		internal string _AdultTitle = "";

		internal Dictionary<string, string> Categories = new Dictionary<string, string>();

		#region make API command

		public StalkerApiManager(StalkerProviderType t)
		{
			m_ProviderType = t;
		}


        /// <summary>
        /// Walks the reader to its end and returns the text of the last "message" element, or
        /// "error" if there is none; code receives the last "code" value, or 0.
        /// </summary>
        internal string ErrorXmlHelper(XmlReader reader, out int code)
		{
			string res = "error";
			code = 0;

			do
			{
				// A continue inside a do-while jumps to the condition, so reader.Read() still
				// advances past nodes that are not start elements.
				if (!reader.IsStartElement()) continue;

				string el_name = CfgString.ToLower(reader.Name);

				switch (el_name)
				{	
					case "message":
						res = reader.ReadString();
						m_Log.WriteLine("Message: " + res);
						break;
					case "code":
						code = MyStrings.SafeToInt(reader.ReadString());
						m_Log.WriteLine("Code: " + code);
						break;

				}
			} while (reader.Read());


			return res;
		}

		#endregion

		

		#region Http

		public Dictionary<string, string> GetExtHeaders(bool veryFirstRequest)
		{
			var prms = new Dictionary<string, string>();
			// The very first request goes out without the Authorization header; every other
			// request carries m_Token as a bearer token.
			if (!veryFirstRequest) prms["Authorization"] = "Bearer " + m_Token;
			prms["Referer"] = GetStalkerAPIUrl() + "/c/";

			string tz = "GMT";
			string lang = PEMain.st.BackApi.Get2CharsIDOfLocalization();
			// An empty localization code falls back to "en".
			if (string.IsNullOrEmpty(lang)) lang = "en";
			string mac = m_ProviderType.IMacProperties_Get();

			prms["Cookie"] = string.Format("mac={0}; stb_lang={1}; timezone={2}", mac, lang, tz);
			prms["X-User-Agent"] = "Model: MAG254; Link: Ethernet";

			
			return prms;
		}

		#endregion

		#region get api string

		internal string GetStalkerAPIUrl()
		{
			return m_ProviderType.ApiServerUrl;
		}

		#endregion

		#region Login

		public override bool ProviderExtApi_IsNeedLogin()
		{
			return false;
		}
				
		protected override PreLoginBaseCommand MakePreLoginCommand() //overwrited
		{
			return new PreLoginCommand(this);
		}

		protected override LoginBaseCommand MakeLoginCommand()
		{
			return new LoginCommand(this);
		}

		#endregion

		protected override GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
		{
			return new GetUrlCommand(this, prms, resultApi);
		}



	}
}
