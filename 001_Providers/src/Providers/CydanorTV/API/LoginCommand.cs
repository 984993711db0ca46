/*
 * Opens a session by sending the login, password, app ID and device serial. It then reads the
 * reply twice with fresh forward-only readers. The first pass takes the session ID and its
 * parameter name, plus any error. The second pass hands the same text to the settings parser and
 * applies the settings it finds to the manager.
 */
using System;
using System.Xml;
using System.IO;
using BaseTypes;
using ChList;
using Providers.OTTBase;
using Tools;

namespace Providers.CydanorTV.API
{
	//1.2.1 установить сессию
	internal class LoginCommand : LoginBaseCommand
	{
		private static string AppID = "YOUR_APP_ID";

		internal LoginCommand(ApiManagerBase manager)
			: base(manager)
		{
		}

		protected override string MakeUrl()
		{
			string iptv_number = ApiManager.g_CydanorApi.MAC;
			// The login and password are URL-escaped. The value from the API object's MAC field is
			// sent as cli_serial.
			return string.Format("{0}/xml/login?login={1}&pass={2}&device=all&settings=all&softid={3}&cli_serial={4}",
				ApiManagerBase.GetProviderType().ApiServerUrl, Uri.EscapeDataString(ApiManagerBase.GetLogin()), Uri.EscapeDataString(ApiManagerBase.GetPassword()), AppID,
				iptv_number);
		}

		protected override string GetDebugXmlText()
		{
			return "";
		}

		/// <summary>
		/// A virtual hook, so subclasses can change how the error element is turned into a message.
		/// </summary>
		protected virtual string ErrorXmlHelper(XmlReader reader)
		{
			return ((ApiManager)ApiManagerBase).ErrorXmlHelper(reader);
		}

		protected override Session ParseResult(string text, out string err)
		{
			// An empty reply gives a generic error and no session.
			if (string.IsNullOrEmpty(text))
			{
				err = "Error!";
				return null;
			}
			err = "";

			Session s = new Session();

			try
			{
				using (StringReader sr = new StringReader(text))
				using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
				{
					while (reader.Read())
					{
						if (reader.IsStartElement())
						{
							switch (CfgString.ToLower(reader.Name))
							{
								case "sid":
									s.m_SID = reader.ReadString();
									break;
								case "sid_name":
									s.m_SidName = reader.ReadString();
									break;
								case "error":
									err = ErrorXmlHelper(reader);
									break;
							}
						}
					}
				}

				// An XmlReader cannot rewind, so settings are parsed from a new reader over the
				// same text.
				using (StringReader sr = new StringReader(text))
				using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
				{
					string _err = "";
					SessionSettings sessSettings = GetSettingsCommand.ParseSettingsXml(reader, out _err, (ApiManager)ApiManagerBase, null);
					if (sessSettings != null)
					{
						ApiManagerBase.ApplySettings(sessSettings);
					}
				}
			}
			catch (Exception ex)
			{
				err = "Crash in LoginCommand Xml parser";
				ApiManagerBase.m_Log.WriteLine("Crash in LoginCommand Xml parser " + ex.ToString());
				return null;
			}
			// The session is returned even when an error element set err, so the caller must check
			// err as well.
			return s;
		}
	}
}
