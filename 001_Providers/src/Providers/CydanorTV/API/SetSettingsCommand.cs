/*
 * Changes server-side session settings with one request per changed value. The constructor
 * compares the requested settings with the current ones and lists a step for each difference. The
 * base command then runs GetStepsCount steps, calling MakeUrl and ParseResult for each m_Step.
 * When a step fails, the requested value is reset to the current one so the pair stays consistent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Providers.OTTBase;
using Tools;

namespace Providers.CydanorTV.API
{
	//3.2.2 установить настройки
	internal class SetSettingsCommand : SetSettingsBaseCommand
	{
		private enum ESteps
		{
			Bitrate,
			HttpCaching,
			Server,
			StreamStandart
		}
		/// <summary>
		/// Steps are added in the order bitrate, server, caching, stream standard. This is the
		/// order of the requests, not the enum order.
		/// </summary>
		private List<ESteps> Steps = new List<ESteps>();

		internal SetSettingsCommand(ApiManagerBase manager, SessionSettings ss, out bool needUdate, bool bUpdateListAfterSettings)
			: base(manager, ss, bUpdateListAfterSettings)
		{

			if (ApiManagerBase.m_SessionSettings.m_Bitrate != ss.m_Bitrate)
			{
				Steps.Add(ESteps.Bitrate);
			}

			// The server name is compared without regard to case, so a change only in letter case
			// sends no request.
			if (CfgString.ToLower(ApiManagerBase.m_SessionSettings.m_SourceServer) != CfgString.ToLower(ss.m_SourceServer))
			{
				Steps.Add(ESteps.Server);
			}

			if (ApiManagerBase.m_SessionSettings.m_HttpCaching != ss.m_HttpCaching)
			{
				Steps.Add(ESteps.HttpCaching);
			}

			if (ApiManagerBase.m_SessionSettings.m_StreamStandartID != ss.m_StreamStandartID)
			{
				Steps.Add(ESteps.StreamStandart);
			}

			// needUdate tells the caller whether there is anything to send at all. With zero
			// steps, GetStepsCount returns 0.
			needUdate = Steps.Count > 0;
		}
		protected override int GetStepsCount()
		{
			return Steps.Count;
		}

		protected override string MakeUrl()
		{
			string uri = "";
			switch (Steps[m_Step])
			{
				case ESteps.Bitrate:
					uri = "&var=bitrate&val=" + m_Settings.m_Bitrate;
					break;

				case ESteps.HttpCaching:
					uri = "&var=http_caching&val=" + m_Settings.m_HttpCaching;
					break;

				case ESteps.Server:
					uri = "&var=stream_server&val=" + m_Settings.m_SourceServer;
					break;

				case ESteps.StreamStandart:
					uri = "&var=stream_standard&val=" + m_Settings.m_StreamStandartID;
					break;
			}
			// The session part is prefixed only when the step produced a var/val pair.
			if (uri != "")
			{
				uri = string.Format("{0}/xml/settings_set?{1}={2}", ApiManagerBase.GetProviderType().ApiServerUrl,
						ApiManagerBase.m_Session2.m_SidName, ApiManagerBase.m_Session2.m_SID) + uri;
			}
			return uri;
		}
		protected override string ParseResult(string text)
		{
			string err = null;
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
								case "error":
									err = ((ApiManager)ApiManagerBase).ErrorXmlHelper(reader);
									break;
							}
						}
					}
				}
			}
			catch
			{
				err = "Crash in parser!!!";
				ApiManagerBase.m_Log.WriteLine("Crash in SetSettingsCommand Xml parser");
			}

			// On error, the bitrate, caching and server steps copy the current session value back
			// into m_Settings. The stream-standard step has no case here.
			if (!string.IsNullOrEmpty(err))
			{
				switch (Steps[m_Step])
				{
					case ESteps.Bitrate:
						m_Settings.m_Bitrate = ApiManagerBase.m_SessionSettings.m_Bitrate;
						break;
					case ESteps.HttpCaching:
						m_Settings.m_HttpCaching = ApiManagerBase.m_SessionSettings.m_HttpCaching;
						break;
					case ESteps.Server:
						m_Settings.m_SourceServer = ApiManagerBase.m_SessionSettings.m_SourceServer;
						break;
				}
			}
			return err;
		}
	}
}
