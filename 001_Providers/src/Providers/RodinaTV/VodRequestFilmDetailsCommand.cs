// VodRequestFilmDetailsCommand.cs
//

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BaseTypes;
using Providers.OTTBase;
using Tools;
using VOD;

namespace Providers.RodinaTV
{
	/// <summary>
	/// Fetches a film's full description from the portal and fills the given VodFilm with its
	/// details, cast, seasons and files.
	/// </summary>
	internal class VodRequestFilmDetailsCommand : VodRequestFilmDetailsBaseCommand
	{
		internal VodRequestFilmDetailsCommand(VodSourceBase.OnReceiveFilmDetailsEventHandler proc, VodFilm f)
			: base(RodinaTVApiManager._m, proc, f)
		{ }

		protected override string MakeUrl()
		{
			string url = string.Format("{0}?token={1}&query=get_cinema_desc&key=fid&value={2}", ApiManagerBase.m_Session2.m_Portal, ApiManagerBase.m_Session2.m_Token, m_Film.ID.AsString());
			return url;
		}

		/// <summary>
		/// Names the array the current item belongs to; Channel stands for the film's own top-level
		/// fields.
		/// </summary>
		private enum ELevel { Channel, Genres, Actors, Files, Producers, Qualities }
		protected override VodFilm ParseText(string text, out string err)
		{
			// film is the same object as m_Film, so fields parsed before a message or crash stay
			// on it even when null is returned.
			VodFilm film = m_Film;
			VodGenre genre = new VodGenre("", "");
			VodFilmFile file = new VodFilmFile();
			VodSeason season = new VodSeason();

			err = "";
			ELevel level = ELevel.Channel;

			try
			{
				using (StringReader sr = new StringReader(text))
				{
					using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
					{
						while (reader.Read())
						{
							switch (reader.NodeType)
							{
								case XmlNodeType.Element:
									switch (CfgString.ToLower(reader.Name))
									{
										// The array's name attribute sets the level. Qualities
										// arrays sit inside files, which is why closing one goes
										// back to Files.
										case "array":
											reader.MoveToAttribute(0);
											string attrName = "";
											if (CfgString.ToLower(reader.Name) == "name")
												attrName = CfgString.ToLower(reader.Value);
											int n = 0;
											if (reader.MoveToNextAttribute())
											{
												n = Tools.MyStrings.SafeToInt(reader.Value);
											}

											reader.MoveToElement();
											switch (attrName)
											{
												case "genres":
													level = ELevel.Genres;
													break;
												case "files":
													level = ELevel.Files;
													break;
												case "actors":
													level = ELevel.Actors;
													break;
												case "producers":
													level = ELevel.Producers;
													break;
												case "qualities":
													level = ELevel.Qualities;
													break;
											}
											break;

										case "item":
											if (reader.HasAttributes)
											{
												reader.MoveToAttribute(0);
												string attrName2 = "";
												switch (CfgString.ToLower(reader.Name))
												{
													case "name":
														attrName2 = CfgString.ToLower(reader.Value);
														break;
												}
												reader.MoveToElement();
												switch (attrName2)
												{
													// A title means the film caption, a genre caption or
													// a season caption depending on the level. For
													// actors and producers, each title is trimmed and
													// added with ", ".
													case "title":
														switch (level)
														{
															case ELevel.Channel:
																film._FilmInfo._Caption = reader.ReadString();
																break;
															case ELevel.Genres:
																genre.Caption = reader.ReadString();
																break;
															case ELevel.Files:
																season.Caption = reader.ReadString();
																break;
															case ELevel.Actors:
																if (!string.IsNullOrEmpty(film._FilmInfo.Actors))
																	film._FilmInfo.Actors += ", ";
																film._FilmInfo.Actors += reader.ReadString().Trim();
																break;
															case ELevel.Producers:
																if (!string.IsNullOrEmpty(film._FilmInfo.Director))
																	film._FilmInfo.Director += ", ";
																film._FilmInfo.Director += reader.ReadString().Trim();
																break;
														}
														break;
													case "orig_title":
														film._FilmInfo.OrigenalCaption = VodRequestFilmDetailsCommand.DecodeFromXml(reader.ReadString());
														break;
													case "full_desc":
														film._FilmInfo.LongDescription = VodRequestFilmDetailsCommand.DecodeFromXml(reader.ReadString());
														break;
													case "big_cover":
														film._BigCoverUrl = VodRequestFilmDetailsCommand.DecodeFromXml(reader.ReadString());
														break;
													case "country":
														film._FilmInfo.Country = ApiCommand.DecodeFromXml(reader.ReadString());
														break;
													case "pub_date":
														// Expects year-month-day, so "2010-05-03" gives 3
														// May 2010. A date the DateTime constructor rejects
														// throws, and the catch makes the result null.
														string[] d = reader.ReadString().Split('-');
														if (d.Length == 3)
														{
															film._FilmInfo.DateInProviderBase = new DateTime(Tools.MyStrings.SafeToInt(d[0]), Tools.MyStrings.SafeToInt(d[1]), Tools.MyStrings.SafeToInt(d[2]));
														}
														break;
													case "number":
														switch (level)
														{
															case ELevel.Genres:
																genre.ID = reader.ReadString();
																break;
														}
														break;

													// Link ID and quality number count only inside a
													// qualities array. Each pair builds one playable
													// file.
													case "lid":
														if (level == ELevel.Qualities)
														{
															file.ID = new OttID(EOttIdType.LinkID, reader.ReadString());
														}
														break;
													case "quality_number":
														if (level == ELevel.Qualities)
														{
															file.Format = reader.ReadString();
														}
														break;

													case "message":
														err = reader.ReadString();
														ApiManagerBase.m_Log.WriteLine("Error in VodSearchCommand Xml parser :" + err);
														break;
													// Any other named item is written to the log as name
													// = value.
													default:
														ApiManagerBase.m_Log.WriteLine(attrName2 + " = " + reader.ReadString());
														break;
												}
											}
											break;

										default:
											break;
									}
									break;
								case XmlNodeType.EndElement:
									switch (CfgString.ToLower(reader.Name))
									{
										case "array":
											switch (level)
											{
												case ELevel.Actors:
												case ELevel.Producers:
												case ELevel.Genres:
												case ELevel.Files:
													level = ELevel.Channel;
													break;
												case ELevel.Qualities:
													level = ELevel.Files;
													break;
											}
											break;
										case "row":
											switch (level)
											{
												// At the end of a quality row, the file joins the
												// current season only if it has a link ID. A new
												// file starts either way.
												case ELevel.Qualities:
													if (!file.ID.IsEmpty)
														season.Files.Add(file);
													file = new VodFilmFile();
													break;
												// At the end of a files row, the season is appended
												// and the list is created on first use. A new season
												// starts.
												case ELevel.Files:
													if (m_Film.Seasons == null)
														m_Film.Seasons = new List<VodSeason>();
													m_Film.Seasons.Add(season);
													season = new VodSeason();
													break;
											}
											break;
									}
									break;
							}
						}
					}
				}
			}
			catch
			{
				// A crash sets err, so the caller gets null.
				err = "Crash in VodSearchCommand Xml parser";
				ApiManagerBase.m_Log.WriteLine(err);
			}

			// Null whenever a message item or a crash set err; otherwise the filled film.
			return string.IsNullOrEmpty(err) ? film : null;
		}
	}
}
