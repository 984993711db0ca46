// setSettingsCommand.cs
//

using System;
using System.IO;
using System.Xml;
using Providers.OTTBase;
using Tools;

namespace Providers.RodinaTV
{
	/// <summary>
	/// Sends changed data-center and bitrate choices to the portal in one set_settings query.
	/// </summary>
	internal class SetSettingsCommand : SetSettingsBaseCommand
	{
		/// <summary>
		/// True only when a source server is selected and it differs from the one in the current
		/// session settings.
		/// </summary>
		protected bool NeedUpdateSourceSercer()
		{
			return (m_Settings.CurrentSourceServer != null && ApiManagerBase.m_SessionSettings.m_SourceServer != m_Settings.m_SourceServer);
		}
		protected bool NeedUpdateBitrate()
		{
			return (m_Settings.CurrentBitrate != null && !(ApiManagerBase.m_SessionSettings.m_Bitrate == m_Settings.m_Bitrate));
		}
		protected bool NeedUpdateCache()
		{
			return m_Settings.m_HttpCachingValues != null && !(ApiManagerBase.m_SessionSettings.m_HttpCaching == m_Settings.m_HttpCaching);
		}
		/// <summary>
		/// needUdate tells the caller whether there is anything to send; it counts only bitrate and
		/// source server, not caching.
		/// </summary>
		internal SetSettingsCommand(SessionSettings ss, out bool needUdate, bool bUpdateListAfterSettings)
			: base(RodinaTVApiManager._m, ss, bUpdateListAfterSettings)
		{
			needUdate = NeedUpdateBitrate() || NeedUpdateSourceSercer();
		}
		protected override string MakeUrl()
		{
			string key = "";
			string value = "";

			// Builds parallel pipe lists. Changing both sends
			// "key=dc|bitrate&value=<server>|<bitrate>"; changing neither sends empty key and
			// value.
			if (NeedUpdateSourceSercer())
			{
				key = "dc";
				value = m_Settings.CurrentSourceServer.ID;
			}

			if (NeedUpdateBitrate())
			{
				if (key != "")
				{
					key += "|";
					value += "|";
				}
				key += "bitrate";
				value += m_Settings.CurrentBitrate.ID;
			}

			string url = string.Format("{0}?token={1}&query=set_settings&key={2}&value={3}", ApiManagerBase.m_Session2.m_Portal, ApiManagerBase.m_Session2.m_Token, key, value);
			return url;
		}

		/// <summary>
		/// Returns the text of the last message element, or null when there is none. A parser crash
		/// returns a fixed error text.
		/// </summary>
		protected override string ParseResult(string text)
		{
			string result = null;
			try
			{
				using (StringReader sr = new StringReader(text))
				{
					using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
					{
						while (reader.Read())
						{
							if (reader.IsStartElement())
							{
								switch (CfgString.ToLower(reader.Name))
								{
									case "message":
										result = reader.ReadString();
										ApiManagerBase.m_Log.WriteLine(result);
										break;
								}
							}
						}
					}
				}
			}
			catch
			{
				result = "Crash in parser!!!";
				ApiManagerBase.m_Log.WriteLine(result);
			}

			// On a message or crash, the requested bitrate and server go back to the session's
			// values, so the change is not kept as applied.
			if (!string.IsNullOrEmpty(result))
			{
				m_Settings.m_Bitrate = ApiManagerBase.m_SessionSettings.m_Bitrate;
				m_Settings.m_SourceServer = ApiManagerBase.m_SessionSettings.m_SourceServer;
			}
			return result;
		}
	}
}
