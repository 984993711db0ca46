/*
 * Requests the list of film genres from the service's XML API and hands it to the callback. On any
 * error, whether read from an error element or raised while parsing, the callback gets null
 * instead of a list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Providers.OTTBase;
using Tools;
using VOD;

namespace Providers.CydanorTV.API
{
	//список жанров видеотеки: /xml/vod_genres?sid=...
	internal class VodRequestGenresCommand : ApiCommand
	{
		private Action<List<VodGenre>, string, VodGenre> m_Proc;

		internal VodRequestGenresCommand(ApiManagerBase manager, Action<List<VodGenre>, string, VodGenre> proc)
			: base(manager)
		{
			m_Proc = proc;
		}

		internal override string GetApiCommandCaption()
		{
			return "Film genres";
		}

		protected override string MakeUrl()
		{
			return string.Format("{0}/xml/vod_genres?{1}={2}", ApiManagerBase.GetProviderType().ApiServerUrl,
				ApiManagerBase.m_Session2.m_SidName, ApiManagerBase.m_Session2.m_SID);
		}

		/// <summary>
		/// Each item of the answer with an id and a name is one genre.
		/// </summary>
		public override bool ApplyResult(string text, out bool repeat)
		{
			repeat = false;
			List<VodGenre> res = new List<VodGenre>();
			string err = "";
			try
			{
				// One genre object collects the id and name until an item closes. It is then kept
				// unless IsEmpty and always replaced, so values never carry over into the next
				// item.
				VodGenre g = new VodGenre("", "");
				using (StringReader sr = new StringReader(text))
				using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
				{
					while (reader.Read())
					{
						switch (reader.NodeType)
						{
							case XmlNodeType.Element:
								switch (CfgString.ToLower(reader.Name))
								{
									case "id":
										g.ID = reader.ReadString();
										break;
									case "name":
										g.Caption = DecodeFromXml(reader.ReadString());
										break;
									case "error":
										err = ((ApiManager)ApiManagerBase).ErrorXmlHelper(reader);
										break;
								}
								break;
							case XmlNodeType.EndElement:
								if (CfgString.ToLower(reader.Name) == "item")
								{
									if (!g.IsEmpty)
										res.Add(g);
									g = new VodGenre("", "");
								}
								break;
						}
					}
				}
			}
			catch
			{
				err = "Crash in VodRequestGenresCommand Xml parser";
				ApiManagerBase.m_Log.WriteLine(err);
			}
			// Unlike the film list, partial results are discarded on error, and the third argument
			// is always null here.
			m_Proc(string.IsNullOrEmpty(err) ? res : null, err, null);
			return string.IsNullOrEmpty(err);
		}

		public override void OnError(string err, ref bool repeat)
		{
			base.OnError(err, ref repeat);
			// Failures of the request itself reach the callback the same way, as a null list with
			// the error text.
			m_Proc(null, err, null);
		}
	}
}
