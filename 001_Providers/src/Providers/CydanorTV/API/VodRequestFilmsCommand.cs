/*
 * Requests the first page of one genre's film list from the service's XML API and parses the
 * answer into VodFilm items. The films go to the callback together with the genre and any error
 * text. ApplyResult calls the callback after parsing, and OnError calls it with an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BaseTypes;
using Providers.OTTBase;
using Tools;
using VOD;

namespace Providers.CydanorTV.API
{
	//список фильмов жанра: /xml/vod_list?type=text&genre={0}&page={1}&nums={2}&sid=...
	internal class VodRequestFilmsCommand : ApiCommand
	{
		internal const int FilmsOnPage = 50;

		private Action<VodGenre, List<VodBaseItem>, string, int> m_Proc;
		private VodGenre m_Genre;

		internal VodRequestFilmsCommand(ApiManagerBase manager, Action<VodGenre, List<VodBaseItem>, string, int> proc, VodGenre genre)
			: base(manager)
		{
			m_Proc = proc;
			m_Genre = genre;
		}

		internal override string GetApiCommandCaption()
		{
			return "Films";
		}

		protected override string MakeUrl()
		{
			// The all-films genre sends an empty genre value. The page is always 1, so at most
			// FilmsOnPage films are requested, and the session's own parameter name carries the
			// SID.
			return string.Format("{0}/xml/vod_list?type=text&genre={1}&page=1&nums={2}&{3}={4}", ApiManagerBase.GetProviderType().ApiServerUrl,
				m_Genre.IsAll ? "" : m_Genre.ID, FilmsOnPage, ApiManagerBase.m_Session2.m_SidName, ApiManagerBase.m_Session2.m_SID);
		}

		/// <summary>
		/// Each item of the answer is a film: its id and name, the other fields as in the film
		/// details.
		/// </summary>
		public override bool ApplyResult(string text, out bool repeat)
		{
			repeat = false;
			List<VodBaseItem> res = new List<VodBaseItem>();
			string err = "";
			try
			{
				VodFilm f = null;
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
									case "item":
										f = new VodFilm(Providers.Devices.VirtualDevID.g_CydanorVodDeviceID);
										break;
									case "id":
										if (f != null)
											f.ID = new OttID(EOttIdType.VodStream, reader.ReadString());
										break;
									case "name":
										if (f != null)
											f._FilmInfo._Caption = DecodeFromXml(reader.ReadString());
										break;
									case "error":
										err = ((ApiManager)ApiManagerBase).ErrorXmlHelper(reader);
										break;
									default:
										// Any other element inside an item goes to the film
										// details parser, so both commands share one field
										// mapping; elements outside an item are ignored.
										if (f != null)
											VodRequestFilmDetailsCommand.ParseCommonFields(ApiManagerBase, f, reader);
										break;
								}
								break;
							case XmlNodeType.EndElement:
								if (CfgString.ToLower(reader.Name) == "item" && f != null)
								{
									// A film without an id is dropped, and Index is its position
									// among the kept films; for example, the third kept film gets
									// 2.
									if (!f.ID.IsEmpty)
									{
										f.Index = res.Count;
										res.Add(f);
									}
									f = null;
								}
								break;
						}
					}
				}
			}
			catch
			{
				err = "Crash in VodRequestFilmsCommand Xml parser";
				ApiManagerBase.m_Log.WriteLine(err);
			}
			// Films parsed before a failure are still passed on with the error text. The result is
			// true only when no error was read or raised.
			m_Proc(m_Genre, res, err, 0);
			return string.IsNullOrEmpty(err);
		}

		public override void OnError(string err, ref bool repeat)
		{
			base.OnError(err, ref repeat);
			m_Proc(m_Genre, new List<VodBaseItem>(), err, 0);
		}
	}
}
