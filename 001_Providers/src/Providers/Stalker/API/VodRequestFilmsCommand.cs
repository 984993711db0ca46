/*
 * Pages through a category's films. Each answer is turned into VodFilm items and handed to m_Proc
 * with the index of its first film. While films remain, ApplyResult sets repeat with the next page
 * so the same command is sent again. Stop sets a volatile flag that makes MakeUrl return an empty
 * URL and keeps late answers and errors from reaching the receiver.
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
	/// Films (or series) of a category, page after page until all are read or Stop is called;
	/// each page goes to the receiver with the index of its first film.
	/// </summary>
	class VodRequestFilmsCommand : ApiCommand
	{
		private Action<VodGenre, List<VodBaseItem>, string, int> m_Proc;
		private VodGenre m_Genre;
		private VodSortType m_SortType;
		private bool m_bSerial;
		private string m_SubID;
		private int m_Page;
		private volatile bool m_bStop = false;

		internal int m_TotalFilms = 0;
		/// <summary>
		/// This page size is used to compute first-film indexes until an answer's max_page_items
		/// replaces it.
		/// </summary>
		internal int m_FilmsOnPage = 14;

		private StalkerApiManager ApiManager
		{
			get { return (StalkerApiManager)ApiManagerBase; }
		}

		internal VodRequestFilmsCommand(ApiManagerBase api, Action<VodGenre, List<VodBaseItem>, string, int> proc, VodGenre g, VodSortType sortType, bool isSerial, string subID, int page)
			: base(api)
		{
			m_Proc = proc;
			m_Genre = g;
			m_SortType = sortType;
			m_bSerial = isSerial;
			m_SubID = subID;
			m_Page = page;
		}

		internal VodSortType _SortType => m_SortType;

		internal void Stop()
		{
			m_bStop = true;
		}

		internal override string GetApiCommandCaption()
		{
			return "Films";
		}

		protected override string MakeUrl()
		{
			if (m_bStop)
				return "";
			string sortBy;
			// Sort types without a mapping fall back to sorting by date added.
			switch (m_SortType.Type)
			{
				case VodSortType.Types.ByCaption: sortBy = "name"; break;
				case VodSortType.Types.ByIMDb: sortBy = "rating"; break;
				case VodSortType.Types.ByYear2: sortBy = "year"; break;
				default: sortBy = "added"; break;
			}
			// m_Page counts from 0 but the p parameter counts from 1. An empty sub-ID asks for all
			// genres with *.
			return string.Format("{0}/server/load.php?type={1}&action=get_ordered_list&category={2}&genre={3}&sortby={4}&p={5}&JsHttpRequest=1-xml",
				ApiManager.GetStalkerAPIUrl(), m_bSerial ? "series" : "vod", m_Genre.ID, string.IsNullOrEmpty(m_SubID) ? "*" : m_SubID, sortBy, m_Page + 1);
		}

		/// <summary>
		/// Stopped: the receiver wants no more pages.
		/// </summary>
		protected override void OnNoRequest()
		{
		}

		public override Dictionary<string, string> GetExtHeaders()
		{
			return ApiManager.GetExtHeaders(false);
		}

		/// <summary>
		/// The films of the "data" array and the totals of the page; the next page follows while
		/// films are missing.
		/// </summary>
		public override bool ApplyResult(string text, out bool repeat)
		{
			repeat = false;
			List<VodBaseItem> films = new List<VodBaseItem>();
			string err = "";
			DeviceIDWT dev = new DeviceIDWT(ApiManagerBase.GetVodDeviceID().DllID, ApiManagerBase.GetVodDeviceID().SubID, ETunerTypes.IPTV);
			try
			{
				DataItems d = new DataItems(text, "data");
				err = d.GetError();
				m_TotalFilms = MyStrings.SafeToInt(d.Top.ContainsKey("total_items") ? d.Top["total_items"] : "");
				int perPage = MyStrings.SafeToInt(d.Top.ContainsKey("max_page_items") ? d.Top["max_page_items"] : "");
				if (perPage > 0)
					m_FilmsOnPage = perPage;
				foreach (Dictionary<string, string> it in d.Items)
				{
					string id = DataItems.Get(it, "id");
					if (id == "")
						continue;
					VodFilm f = new VodFilm(dev);
					f.ID = new OttID(EOttIdType.Ch_id, id);
					f._FilmInfo._Caption = DataItems.Get(it, "name");
					f._FilmInfo.OrigenalCaption = DataItems.Get(it, "o_name");
					f._FilmInfo.ShortDescription = DataItems.Get(it, "description");
					f._FilmInfo.Year = MyStrings.SafeToInt(DataItems.Get(it, "year"));
					f._FilmInfo.ImdbRate = DataItems.Get(it, "rating_imdb");
					f._FilmInfo.Director = DataItems.Get(it, "director");
					f._FilmInfo.Actors = DataItems.Get(it, "actors");
					f._FilmInfo.Country = DataItems.Get(it, "country");
					f._SmallCoverUrl = DataItems.Get(it, "screenshot_uri");
					f.Url = DataItems.Get(it, "cmd");
					f._FilmInfo.bParentControl = DataItems.Get(it, "censored") == "1";
					films.Add(f);
				}
			}
			catch (Exception e)
			{
				err = "Crash in VodRequestFilmsCommand json parser";
				ApiManagerBase.m_Log.WriteLine(err + " " + e.ToString());
			}
			// A stop during the request drops the page and returns false without calling the
			// receiver.
			if (m_bStop)
				return false;
			// For example, page 2 with 14 per page starts at film 28. If that answer holds 10
			// films and a total of 30, the total is raised to 38, so the count never lags what has
			// arrived.
			int first = m_Page * m_FilmsOnPage;
			if (m_TotalFilms < first + films.Count)
				m_TotalFilms = first + films.Count;
			m_Proc(m_Genre, films, err, first);
			// Another page is asked for only after a clean, non-empty page that still leaves films
			// out. An empty page ends paging even if the total says more.
			if (string.IsNullOrEmpty(err) && films.Count > 0 && first + films.Count < m_TotalFilms)
			{
				m_Page++;
				repeat = true;
			}
			return string.IsNullOrEmpty(err);
		}

		public override void OnError(string err, ref bool repeat)
		{
			base.OnError(err, ref repeat);
			// Unless stopped, the receiver gets the error as an empty page at the current page's
			// first index.
			if (!m_bStop)
				m_Proc(m_Genre, new List<VodBaseItem>(), err, m_Page * m_FilmsOnPage);
		}
	}
}
