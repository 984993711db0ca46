/*
 * Loads full details for a VOD film and fills in the same VodFilm object. It asks vod_info for the
 * film's ID and walks the XML with a level state machine. The file items, genres and the first
 * image URL are read, and other tags go through ParseCommonFields. After parsing,
 * CollectFilmsToSeries groups the gathered files into seasons by their num tag. On any error the
 * result is null, but the film has already been partly changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BaseTypes;
using VOD;
using Tools;
using Providers.OTTBase;

namespace Providers.CydanorTV.API
{
	//информация о просматриваемом видео: /xml/vod_info?id={0}&sid=..., где id - ид видео поля id тега Film команды get_videos
	internal class VodRequestFilmDetailsCommand : VodRequestFilmDetailsBaseCommand
	{
		/// <summary>
		/// Collects files while parsing, before they are grouped into seasons. It is cleared at the
		/// start of each parse.
		/// </summary>
		private List<VodFilmFile> AllFilmFiles = new List<VodFilmFile>();

		internal VodRequestFilmDetailsCommand(ApiManagerBase manager, VodSourceBase.OnReceiveFilmDetailsEventHandler proc, VodFilm f)
			: base(manager, proc, f)
		{ }
		protected override string MakeUrl()
		{
			string url = string.Format("{0}/xml/vod_info?id={1}&{2}={3}",
				ApiManagerBase.GetProviderType().ApiServerUrl,
				m_Film.ID.AsString(),
				ApiManagerBase.m_Session2.m_SidName, ApiManagerBase.m_Session2.m_SID);
			return url;
		}
		/// <summary>
		/// The level tracks the position in the reply. Root goes to Channel on film or item. Inside
		/// Channel, an item goes to Params, and inside the videos, genres and images lists an item
		/// goes to File, Genre and Image. Closing tags step back the same way, and id, name and the
		/// file tags are read only at the matching level.
		/// </summary>
		protected override VodFilm ParseText(string text, out string err)
		{
			ELevel level = ELevel.Root;
			VodFilm ret = m_Film;
			VodFilmFile ff = new VodFilmFile();
			AllFilmFiles.Clear();
			VodGenre gi = new VodGenre("", "");

			// The seasons, genres and big cover are reset first, so a repeated request does not
			// add to old data.
			m_Film.Seasons = new List<VodSeason>();
			m_Film._FilmInfo.Genres.Clear();
			m_Film._BigCoverUrl = "";

			err = "";
			try
			{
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
									case "film":
										if (level == ELevel.Root)
										{
											level = ELevel.Channel;
										}
										break;

									case "item":
										switch (level)
										{
											case ELevel.Root:
												level = ELevel.Channel;
												break;
											case ELevel.Files:
												level = ELevel.File;
												break;
											case ELevel.Genres:
												level = ELevel.Genre;
												break;
											case ELevel.Images:
												level = ELevel.Image;
												break;
											// Item elements nested directly in the film are
											// tracked as Params, so their tags are not read as
											// film fields.
											case ELevel.Channel:
												level = ELevel.Params;
												break;
										}
										break;

									case "videos":
										level = ELevel.Files;
										break;

									case "images":
										level = ELevel.Images;
										break;

									case "genres":
										level = ELevel.Genres;
										break;

									case "id":
										switch (level)
										{
											case ELevel.File:
												ff.ID = new OttID(EOttIdType.VodFile, reader.ReadString());
												break;
											case ELevel.Genre:
												gi.ID = reader.ReadString();
												break;
										}
										break;
									case "name":
										string val;
										switch (level)
										{
											case ELevel.Genre:
												val = gi.Caption = reader.ReadString();
												ApiCommand.DecodeFromXml(val);
												break;
											case ELevel.Channel:
												val = m_Film._FilmInfo._Caption = reader.ReadString();
												ApiCommand.DecodeFromXml(val);
												break;
										}

										break;
									case "title":
										if (level == ELevel.File)
										{
											ff.Caption = ApiCommand.DecodeFromXml(reader.ReadString());
										}
										break;
									case "format":
										if (level == ELevel.File)
										{
											ff.Format = reader.ReadString();
										}
										break;
									case "num":
										if (level == ELevel.File)
										{
											ff.Tag = MyStrings.SafeToInt(reader.ReadString());
										}
										break;

									case "url":
										if (level == ELevel.Image)
										{
											// Only the first image URL is kept, prefixed with the
											// logos root URL.
											if (string.IsNullOrEmpty(m_Film._BigCoverUrl))
											{
												m_Film._BigCoverUrl = ApiManagerBase.GetProviderType().GetLogosRootUrl() + ApiCommand.DecodeFromXml(reader.ReadString());
											}
										}
										break;

									case "error":
										err = ((ApiManager)ApiManagerBase).ErrorXmlHelper(reader);
										break;
									default:
										ParseCommonFields(ApiManagerBase, m_Film, reader);
										break;
								}
								break;

							case XmlNodeType.EndElement:
								switch (CfgString.ToLower(reader.Name))
								{
									case "film":
										if (level == ELevel.Channel)
										{
											level = ELevel.Root;
										}
										break;
									case "item":
										switch (level)
										{
											case ELevel.Params:
												level = ELevel.Channel;
												break;

											case ELevel.File:
												// A finished file is stored, and a new object is
												// started so the next item does not overwrite it.
												AllFilmFiles.Add(ff);
												ff = new VodFilmFile();

												level = ELevel.Files;
												break;

											case ELevel.Image:
												level = ELevel.Images;
												break;
											case ELevel.Genre:
												// Genres with no data are dropped.
												if (!gi.IsEmpty)
												{
													m_Film._FilmInfo.Genres.Add(gi);
												}
												gi = new VodGenre("", "");
												level = ELevel.Genres;
												break;
										}

										break;

									case "videos":
										level = ELevel.Channel;
										break;

									case "images":
										level = ELevel.Channel;
										break;

									case "genres":
										level = ELevel.Channel;
										break;
								}
								break;
						}
					}
				}
				CollectFilmsToSeries();
			}
			catch
			{
				err = "Crash in VodRequestFilmDetailsCommand Xml parser";
				ApiManagerBase.m_Log.WriteLine(err);
			}

			// The film is returned only when no error was recorded, including an error element in
			// the reply.
			return string.IsNullOrEmpty(err) ? ret : null;
		}

		/// <summary>
		/// Takes the first remaining file each time. A positive num pulls every file with the same
		/// num into a new season, captioned with the first file's title, and clears their titles. A
		/// file with num 0 or less joins the last season, and an empty season is created if there
		/// is none. Example: nums 1(A),1(B),2(C),0(D) give season "A" with A and B, then season "C"
		/// with C and D.
		/// </summary>
		private void CollectFilmsToSeries()
		{
			while (AllFilmFiles.Count > 0)
			{
				int iTag = AllFilmFiles[0].Tag;
				if (iTag > 0)
				{
					VodSeason vi = new VodSeason();
					vi.Caption = AllFilmFiles[0].Caption;
					for (int i = 0; i < AllFilmFiles.Count; i++)
					{
						if (iTag == AllFilmFiles[i].Tag)
						{
							vi.Files.Add(AllFilmFiles[i]);
							AllFilmFiles[i].Caption = "";
							// Moving the index back keeps the next file from being skipped after
							// the removal.
							AllFilmFiles.RemoveAt(i--);
						}
					}
					if (m_Film.Seasons == null)
						m_Film.Seasons = new List<VodSeason>();
					m_Film.Seasons.Add(vi);
				}
				else
				{
					if (m_Film.Seasons == null)
						m_Film.Seasons = new List<VodSeason>();
					if (m_Film.Seasons.Count == 0)
						m_Film.Seasons.Add(new VodSeason());
					m_Film.Seasons[m_Film.Seasons.Count - 1].Files.Add(AllFilmFiles[0]);
					AllFilmFiles.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// Fills film fields shared by the VOD reply tags. It returns true when the tag name was
		/// handled and false for any other tag, leaving the reader where it was.
		/// </summary>
		internal static bool ParseCommonFields(ApiManagerBase ApiManagerBase, VodFilm film, XmlReader reader)
		{
			switch (CfgString.ToLower(reader.Name))
			{
				case "name_orig":
					string nameorig = "";
					// A failed read of name_orig is swallowed, so the original title becomes
					// empty.
					try
					{
						nameorig = reader.ReadString();
					}
					catch (Exception)
					{
					}
					film._FilmInfo.OrigenalCaption = ApiCommand.DecodeFromXml(nameorig);
					break;

				case "description":
					film._FilmInfo.ShortDescription = ApiCommand.DecodeFromXml(reader.ReadString());
					break;

				case "poster":
					film._SmallCoverUrl = ApiManagerBase.GetProviderType().GetLogosRootUrl() + ApiCommand.DecodeFromXml(reader.ReadString());
					break;

				case "year":
					film._FilmInfo.Year = MyStrings.SafeToInt(reader.ReadString());
					break;
				case "rate_imdb":
					film._FilmInfo.ImdbRate = reader.ReadString();
					// A rating of "0.000" is stored as empty.
					if (film._FilmInfo.ImdbRate == "0.000")
						film._FilmInfo.ImdbRate = "";
					break;
				case "rate_kinopoisk":
					film._FilmInfo.KinoPoiskRate = ApiCommand.DecodeFromXml(reader.ReadString());
					break;
				case "rate_mpaa":
					film._FilmInfo.MpaaRate = ApiCommand.DecodeFromXml(reader.ReadString());
					break;
				case "country":
					film._FilmInfo.Country = ApiCommand.DecodeFromXml(reader.ReadString());
					break;
				case "director":
					film._FilmInfo.Director = ApiCommand.DecodeFromXml(reader.ReadString());
					break;

				case "scenario":
					film._FilmInfo.Scenario = ApiCommand.DecodeFromXml(reader.ReadString());
					break;

				case "actors":
					film._FilmInfo.Actors = ApiCommand.DecodeFromXml(reader.ReadString());
					break;
				case "studio":
					film._FilmInfo.Studio = ApiCommand.DecodeFromXml(reader.ReadString());
					break;

				case "awards":
					film._FilmInfo.Awards = ApiCommand.DecodeFromXml(reader.ReadString());
					break;

				case "password_protect":
					// Parental protection is on only when the value is exactly "1".
					film._FilmInfo.bParentControl = reader.ReadString() == "1";
					break;
				default:
					return false;
			}
			return true;
		}

		enum ELevel
		{
			Root,
			Channel,
			Params,
			Files,
			File,
			Images,
			Image,
			Genres,
			Genre
		}
	}
}
