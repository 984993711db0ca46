using System;
using System.Collections.Generic;
using BaseTypes;
using Providers.OTTBase;
using Tools;
using VOD;

namespace Providers.Stalker.API
{
	/// <summary>
	/// Seasons and episodes of a series: each season of the answer becomes a VodSeason whose
	/// files are its episodes (opened by the season's command with the episode number).
	/// </summary>
	class UpdateSerialCommand : ApiCommand
	{
		private VodFilm m_Film;

		private StalkerApiManager ApiManager
		{
			get { return (StalkerApiManager)ApiManagerBase; }
		}

		internal UpdateSerialCommand(ApiManagerBase api, VodFilm film)
			: base(api)
		{
			m_Film = film;
			m_Film.SeasonState = VodBaseItem.EDataState.Waiting;
		}

		internal override string GetApiCommandCaption()
		{
			return "Series";
		}

		protected override string MakeUrl()
		{
			return string.Format("{0}/server/load.php?type=series&action=get_ordered_list&movie_id={1}&season_id=0&episode_id=0&JsHttpRequest=1-xml", ApiManager.GetStalkerAPIUrl(), m_Film.ID.AsString());
		}

		public override Dictionary<string, string> GetExtHeaders()
		{
			return ApiManager.GetExtHeaders(false);
		}

		public override bool ApplyResult(string text, out bool repeat)
		{
			repeat = false;
			List<VodSeason> seasons = new List<VodSeason>();
			try
			{
				JsonReader r = new JsonReader(text);
				VodSeason s = null;
				string cmd = "";
				List<string> episodes = new List<string>();
				int depth = 0;
				int seasonDepth = -1;
				while (r.Read())
				{
					switch (r.Token)
					{
						case JsonReader.EToken.StartObject:
						case JsonReader.EToken.StartArray:
							depth++;
							if (r.Token == JsonReader.EToken.StartObject && s == null && r.PropertyName == "data")
							{
								s = new VodSeason();
								cmd = "";
								episodes.Clear();
								seasonDepth = depth;
							}
							break;
						case JsonReader.EToken.EndObject:
						case JsonReader.EToken.EndArray:
							if (s != null && depth == seasonDepth)
							{
								foreach (string e in episodes)
								{
									VodFilmFile ff = new VodFilmFile();
									ff.ID = new OttID(EOttIdType.VodFile, cmd + "|" + e);
									ff.Caption = e;
									ff.Tag = MyStrings.SafeToInt(e);
									s.Files.Add(ff);
								}
								seasons.Add(s);
								s = null;
							}
							depth--;
							break;
						case JsonReader.EToken.String:
						case JsonReader.EToken.NotString:
							if (s == null)
								break;
							switch (CfgString.ToLower(r.PropertyName))
							{
								case "name":
									if (depth == seasonDepth)
										s.Caption = r.Value;
									break;
								case "cmd":
									if (depth == seasonDepth)
										cmd = r.Value;
									break;
								case "series":
									if (depth == seasonDepth + 1)
										episodes.Add(r.Value);
									break;
							}
							break;
					}
				}
			}
			catch (Exception e)
			{
				ApiManagerBase.m_Log.WriteLine("Crash in UpdateSerialCommand json parser " + e.ToString());
				m_Film.SeasonState = VodBaseItem.EDataState.None;
				return false;
			}
			m_Film.Seasons = seasons;
			m_Film.SeasonState = VodBaseItem.EDataState.Ready;
			return true;
		}

		public override void OnError(string err, ref bool repeat)
		{
			base.OnError(err, ref repeat);
			m_Film.SeasonState = VodBaseItem.EDataState.None;
		}
	}
}
