// GetUrlCommand.cs
//

using System;
using System.IO;
using System.Xml;
using Providers.OTTBase;
using Tools;

namespace Providers.RodinaTV
{
	/// <summary>
	/// Requests a playable stream address from the session portal and reads it out of the XML
	/// reply.
	/// </summary>
	internal class GetUrlCommand : GetUrlBaseCommand
	{
		internal GetUrlCommand(ApiManagerBase m, GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi)
			: base(m, prms, resultApi)
		{ }
		protected override string MakeUrl()
		{
			// The URL carries only a hash of the parent password: MD5 of the session token joined
			// with MD5 of the password, so the value changes with each session token.
			string pass = ApiManagerBase.GetParentPassword(true);
			pass = LoginBaseCommand.CalculateMD5Hash(pass);
			pass = LoginBaseCommand.CalculateMD5Hash(ApiManagerBase.m_Session2.m_Token + pass);

			string key = "";
			// An ID type other than the three listed leaves key empty, and the request is still
			// sent with an empty key.
			switch (m_OttID.Type)
			{
				case BaseTypes.EOttIdType.ChannelNumber: key = "number"; break;
				case BaseTypes.EOttIdType.FilmID: key = "fid"; break;
				case BaseTypes.EOttIdType.LinkID: key = "lid"; break;
			}
			// The portal takes parallel pipe-separated key and value lists; for channel 5 the
			// query ends "key=number|passwd&value=5|<hash>".
			string url = string.Format("{0}?token={1}&query=get_url&key={2}|passwd", ApiManagerBase.m_Session2.m_Portal, ApiManagerBase.m_Session2.m_Token, key);
			string value = string.Format("&value={0}|{1}", m_OttID.AsString(), pass);

			// DateTime.MinValue means no start time was given. Any other time adds a "start" key
			// and its Unix time in seconds as the matching value.
			if (m_Params.UtcStartTime != DateTime.MinValue)
			{
				url += "|start";
				value += "|" + ConvertToUnixTimestampS(m_Params.UtcStartTime);
			}

			return url + value;
		}

		/// <summary>
		/// Scans every item element in the reply. The first item named "url" returns OK with its
		/// text. A "message" item is kept in err and logged, and the scan goes on.
		/// </summary>
		protected override ENewUrlResult GetNewUrlFromResultText(string text, out string url, out string err, out bool isNeedRepeat)
		{
			url = "";
			isNeedRepeat = false;
			err = "";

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
									case "item":
										{
											if (reader.HasAttributes)
											{
												// Only the first attribute is checked for "name"; an
												// item whose name attribute comes second is ignored.
												reader.MoveToAttribute(0);
												string attrName = "";
												switch (CfgString.ToLower(reader.Name))
												{
													case "name":
														attrName = CfgString.ToLower(reader.Value);
														break;
												}

												// The reader must be back on the element before
												// ReadString, or the element's text would not be
												// read.
												reader.MoveToElement();

												switch (attrName)
												{
													case "url":
														url = reader.ReadString();
														return ENewUrlResult.OK;
													case "message":
														err = reader.ReadString();
														ApiManagerBase.m_Log.WriteLine("Error in GetURL Xml parser : " + err);
														break;
												}
											}
										}
										break;

									default:
										break;
								}
							}
						}
					}
				}
			}
			catch
			{
				// A parser exception always gives Error, and isNeedRepeat stays false, so no retry
				// is asked for.
				err = "Crash in parser!!!";
				ApiManagerBase.m_Log.WriteLine("Crash in GetURL Xml parser");
				return ENewUrlResult.Error;
			}

			// Reached when no url item was found; err holds the last message text, or is empty if
			// there was none.
			return ENewUrlResult.Error;
		}
	}
}
