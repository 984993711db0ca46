// preloginCommand.cs
//

using System;
using System.IO;
using System.Xml;
using Providers.OTTBase;
using Tools;

namespace Providers.RodinaTV
{
	/// <summary>
	/// First step of sign-in: fetches auth.xml with no parameters to get the session id and the
	/// random string that the login hash needs.
	/// </summary>
	internal class PreLoginCommand : PreLoginBaseCommand
	{
		internal PreLoginCommand(ApiManagerBase manager)
			: base(manager)
		{ }

		protected override string MakeUrl()
		{
			return string.Format("{0}/auth.xml", ApiManagerBase.GetProviderType().ApiServerUrl);
		}
		protected override bool ParseResult(string text, out string err)
		{
			err = "";
			string sid = "", rnd = "";
			// An exception returns before anything is stored, so the manager keeps the earlier sid
			// and random string.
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
										if (reader.HasAttributes)
										{
											reader.MoveToAttribute(0);
											string attrName = "";
											switch (CfgString.ToLower(reader.Name))
											{
												case "name":
													attrName = CfgString.ToLower(reader.Value);
													break;
											}

											reader.MoveToElement();

											switch (attrName)
											{
												case "sid":
													sid = reader.ReadString();
													break;
												case "rand":
													rnd = reader.ReadString();
													break;
												case "message":
													err = reader.ReadString();
													// Only a fixed text is logged; the message itself is
													// in err for the caller.
													ApiManagerBase.m_Log.WriteLine("Error in PreLoginCommand Xml parser");
													break;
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
				err = "Crash in LoginCommand Xml parser";
				ApiManagerBase.m_Log.WriteLine("Crash in LoginCommand Xml parser");
				return false;
			}

			((RodinaTVApiManager)ApiManagerBase).m_lastSID = sid;
			((RodinaTVApiManager)ApiManagerBase).m_lastRandomString = rnd;

			// sid and rand are stored even when a message came back. Success needs no message and
			// a non-empty sid; a missing rand is not checked.
			return string.IsNullOrEmpty(err) && !string.IsNullOrEmpty(sid);
		}
	}
}
