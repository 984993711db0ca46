// loginCommand.cs
//

using System;
using System.IO;
using System.Xml;
using Providers.OTTBase;
using Tools;

namespace Providers.RodinaTV
{
	/// <summary>
	/// Second step of sign-in: uses the sid and random string that PreLoginCommand saved on the
	/// manager, so that command must run first.
	/// </summary>
	internal class LoginCommand : LoginBaseCommand
	{
		internal LoginCommand(ApiManagerBase manager)
			: base(manager)
		{ }

		protected override string MakeUrl()
		{
			// The password is never sent as is: the hash is MD5(random string + MD5(password)),
			// which ties it to this pre-login's random string.
			string s = ApiManagerBase.GetPassword();
			string rnd = ((RodinaTVApiManager)ApiManagerBase).m_lastRandomString;

			s = CalculateMD5Hash(rnd + CalculateMD5Hash(s));
			// The login is URL-escaped; the hash and sid are inserted unchanged.
			string url = string.Format("{0}/auth.xml?sid={1}&login={2}&passwd={3}", ApiManagerBase.GetProviderType().ApiServerUrl, ((RodinaTVApiManager)ApiManagerBase).m_lastSID, Uri.EscapeDataString(ApiManagerBase.GetLogin()), s);
			return url;
		}
		/// <summary>
		/// Adds no handling of its own; repeat is decided by the base command.
		/// </summary>
		public override void OnError(string err, ref bool repeat)
		{
			base.OnError(err, ref repeat);
		}
		/// <summary>
		/// Collects the portal, token and ttl items. A "message" item sets err, and then null is
		/// returned in place of a session.
		/// </summary>
		protected override Session ParseResult(string text, out string err)
		{
			err = "";
			try
			{
				string token = "", portalAddress = "", ttlStr = "";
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
												case "portal":
													portalAddress = reader.ReadString();
													break;
												case "token":
													token = reader.ReadString();
													break;
												case "ttl":
													ttlStr = reader.ReadString();
													break;
												case "message":
													err = reader.ReadString();
													ApiManagerBase.m_Log.WriteLine("Error in LoginCommand Xml parser " + err);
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

				if (string.IsNullOrEmpty(err))
				{
					Session s = new Session();
					// Later portal queries, such as stream URL, guide, settings and film details,
					// take m_Portal and m_Token from this session.
					s.m_SID = ((RodinaTVApiManager)ApiManagerBase).m_lastSID;
					s.m_SidName = "Rodina TV";
					s.m_Portal = portalAddress;
					s.m_Token = token;

					// ttl is in seconds: 3600 ends the session one hour from now. A value that
					// isn't positive leaves the session end unset.
					int ttl = MyStrings.SafeToInt(ttlStr);
					if (ttl > 0)
					{
						s.m_UtcEndOfSession = DateTime.UtcNow + TimeSpan.FromSeconds(ttl);
					}
					return s;
				}
			}
			catch
			{
				// An exception returns null with err set, so the caller sees a failed login.
				err = "Crash in LoginCommand Xml parser";
				ApiManagerBase.m_Log.WriteLine("Crash in LoginCommand Xml parser");
				return null;
			}

			// Reached only when a message item set err.
			return null;
		}
	}
}
