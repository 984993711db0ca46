/*
 * Builds the request for a playable stream address and reads the address back from the server's
 * XML reply. MakeUrl picks the endpoint from the kind of ID being opened. It then appends the
 * parental code and start time when they are present. GetNewUrlFromResultText scans the reply for
 * a url or error element and tells the base command to use the URL, re-login, or fail.
 */
using BaseTypes;
using System;
using System.Xml;
using System.IO;
using Providers.OTTBase;
using Tools;

namespace Providers.CydanorTV.API
{
	//1.2.4 получить адрес потока
	internal class GetUrlCommand : GetUrlBaseCommand
	{
		internal GetUrlCommand(ApiManagerBase m, GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
			: base(m, prms, resultApi)
		{
		}
		protected override string MakeUrl()
		{
			string url = "";
			{	
				// A channel ID goes to get_url as cid and a VOD file ID goes to vod_geturl as
				// fileid. A VOD stream ID is only logged, so url stays empty before the suffixes
				// below are appended.
				switch (m_OttID.Type)
				{
					case EOttIdType.Channel:
						url = string.Format("{0}/xml/get_url?cid={1}&{2}={3}",
							ApiManagerBase.GetProviderType().ApiServerUrl, m_OttID.AsString(),
							ApiManagerBase.m_Session2.m_SidName, ApiManagerBase.m_Session2.m_SID);
						break;
					case EOttIdType.VodStream:
						ApiManagerBase.m_Log.WriteLine("Error! Cydanor not support open VOD byt VOD ID");
						break;
					case EOttIdType.VodFile:
						url = string.Format("{0}/xml/vod_geturl?fileid={1}&{2}={3}",
							ApiManagerBase.GetProviderType().ApiServerUrl, m_OttID.AsString(),
							ApiManagerBase.m_Session2.m_SidName, ApiManagerBase.m_Session2.m_SID);
						break;
				}	
			}

			string ppwd = ApiManagerBase.GetParentPassword(false);
			if(!string.IsNullOrEmpty(ppwd))
			{
				url += "&protect_code=" + ppwd;
			}

			// MinValue means no start time was requested. Otherwise the start is sent as Unix
			// seconds in gmt.
			if (m_Params.UtcStartTime != System.DateTime.MinValue)
			{
				url += "&gmt=" + ApiCommand.ConvertToUnixTimestampS(m_Params.UtcStartTime);
			}
			return url;
		}
		protected override string GetDebugXmlText()
		{
			return
				@"<?xml version=""1.0"" encoding=""UTF-8""?><response><url>udp://@233.3.2.1:5000 :http-caching=1500 :no-http-reconnect</url><servertime>1277808472</servertime></response>";
		}
		protected override ENewUrlResult GetNewUrlFromResultText(string text, out string url, out string err, out bool isNeedRepeat)
		{
			err = "";
			isNeedRepeat = false;
			url = null;

			// The result starts as Error and becomes OK only when a url element is found. A later
			// error element without code 12 does not change it.
			ENewUrlResult ret = ENewUrlResult.Error;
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
								case "url":
									ret = ENewUrlResult.OK;
									url = reader.ReadString();
									int icp = url.IndexOf(' ');
									if (icp > 0)
										url = url.Substring(0, icp);
									break;
								case "error":
									{
										int errorCode;
										err = ((ApiManager)ApiManagerBase).ErrorXmlHelper(reader, out errorCode);
										//Ошибка 12 -	Недействительная сессия
										if (errorCode == 12)
										{
											ret = ENewUrlResult.Relogin;
										}

									}
									break;
							}
						}
					}
				}
			}
			catch
			{
				// The result keeps whatever was set before the parser threw.
				err = "Crash in parser!!!";
				ApiManagerBase.m_Log.WriteLine("Crash in GetUrlCommand Xml parser");
			}
			return ret;
		}
	}
}
