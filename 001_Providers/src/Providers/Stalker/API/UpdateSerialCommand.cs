/*
 * Loads a series' seasons into its VodFilm. The constructor marks the film's seasons as Waiting,
 * and a good answer replaces Seasons and sets Ready. A parse crash or a request error sets the
 * state back to None.
 */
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
			// Seasons are collected separately and stored only after the whole answer has parsed,
			// so a crash midway leaves the film's old Seasons untouched.
			List<VodSeason> seasons = new List<VodSeason>();
			try
			{
				foreach (Dictionary<string, string> it in new DataItems(text, "data").Items)
				{
					VodSeason s = new VodSeason();
					s.Caption = DataItems.Get(it, "name");
					string cmd = DataItems.Get(it, "cmd");
					// The series field is a comma list of episode numbers. For example, "1,2,,3"
					// gives three files, each with ID cmd|number, the number as caption and its
					// integer value as Tag.
					foreach (string e in DataItems.Get(it, "series").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
					{
						VodFilmFile ff = new VodFilmFile();
						ff.ID = new OttID(EOttIdType.VodFile, cmd + "|" + e);
						ff.Caption = e;
						ff.Tag = MyStrings.SafeToInt(e);
						s.Files.Add(ff);
					}
					seasons.Add(s);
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
