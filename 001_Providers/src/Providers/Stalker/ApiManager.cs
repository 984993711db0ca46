/*
 * Adapts ApiManagerBase for Stalker by supplying its login and URL commands and a fixed VOD device
 * ID, and by parsing XML error replies. The provider type lives in a static field, so every
 * instance reports the last type set through any instance.
 */
using System;

using System.Xml;
using BaseTypes;

using Providers.OTTBase;
using Providers.Devices;

using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace Providers.Stalker
{
	class ApiManager : ApiManagerBase
	{
		/// <summary>
		/// Set only through SetProviderType; a type that is not a StalkerProviderType fails the
		/// cast there.
		/// </summary>
		static private StalkerProviderType g_ProviderType;

		public static ApiManager g_StalkerApi = new ApiManager();

		public override OTTBaseProviderType GetProviderType()
		{
			return g_ProviderType;
		}

		protected override void SetProviderType(OTTBaseProviderType prov)
		{
			g_ProviderType = (StalkerProviderType)prov;
		}

		/// <summary>
		/// Reads from the current node to the end of the reader. The last message element's text
		/// becomes the result, which is "error" if there is none. The last code element sets code,
		/// which otherwise stays 0.
		/// </summary>
		internal string ErrorXmlHelper(XmlReader reader, out int code)
		{
			string retValue = "error";
			code = 0;

			do
			{
				if (!reader.IsStartElement())
					continue;
				string sOut;
				switch (Tools.CfgString.ToLower(reader.Name))
				{
				case "message":
					sOut = reader.ReadString();
					retValue = sOut;
					m_Log.WriteLine("Message: " + sOut);
					break;
				case "code":
					sOut = reader.ReadString();
					code = Tools.MyStrings.SafeToInt(sOut);
					m_Log.WriteLine("Code: " + code.ToString());
					break;
				}
			}
			while (reader.Read());
			return retValue;
		}

		/// <summary>
		/// Same as the two-argument overload, with the code dropped.
		/// </summary>
		internal string ErrorXmlHelper(XmlReader reader)
		{
			int code;

			return ErrorXmlHelper(reader, out code);
		}

		internal override DeviceID GetVodDeviceID()
		{
			return VirtualDevID.g_CydanorVodDeviceID.m_ID;
		}

		protected override LoginBaseCommand MakeLoginCommand()
		{
			return new API.LoginCommand(this);
		}

		public override bool ProviderExtApi_IsNeedParentPassword()
		{
			//Stalker не спрашивает пароль для просмотра каналов с родительским контролем. 
			return false;
		}

		protected override GetUrlBaseCommand MakeGetUrlCommand(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
		{
			return new API.GetUrlCommand(this, prms, resultApi);
		}
	}
}
