/*
 * Asks the portal for VOD or series categories, or, with a root genre, for the genres under that
 * category's alias. It always answers through m_Proc and passes back the root it was given, so the
 * receiver knows which level came back.
 */
using System;
using System.Collections.Generic;
using Providers.OTTBase;
using Tools;
using VOD;

namespace Providers.Stalker.API
{
	/// <summary>
	/// Categories of the film (or series) library, or with a root genre the genres of that
	/// category (looked up by its alias).
	/// </summary>
	class VodRequestGenresCommand : ApiCommand
	{
		private Action<List<VodGenre>, string, VodGenre> m_Proc;
		private bool m_bSerial;
		private VodGenre m_Root;

		private StalkerApiManager ApiManager
		{
			get { return (StalkerApiManager)ApiManagerBase; }
		}

		internal VodRequestGenresCommand(ApiManagerBase api, Action<List<VodGenre>, string, VodGenre> proc, bool isSerial, VodGenre root)
			: base(api)
		{
			m_Proc = proc;
			m_bSerial = isSerial;
			m_Root = root;
		}

		internal override string GetApiCommandCaption()
		{
			return "Film genres";
		}

		protected override string MakeUrl()
		{
			string type = m_bSerial ? "series" : "vod";
			if (m_Root == null)
				return string.Format("{0}/server/load.php?type={1}&action=get_categories&JsHttpRequest=1-xml", ApiManager.GetStalkerAPIUrl(), type);
			// The alias is URL-escaped because it goes into the query string exactly as the portal
			// gave it.
			return string.Format("{0}/server/load.php?type={1}&action=get_genres_by_category_alias&cat_alias={2}&JsHttpRequest=1-xml", ApiManager.GetStalkerAPIUrl(), type, Uri.EscapeDataString(m_Root.Alias));
		}

		public override Dictionary<string, string> GetExtHeaders()
		{
			return ApiManager.GetExtHeaders(false);
		}

		public override bool ApplyResult(string text, out bool repeat)
		{
			repeat = false;
			List<VodGenre> res = new List<VodGenre>();
			string err = "";
			try
			{
				DataItems d = new DataItems(text, "js");
				err = d.GetError();
				foreach (Dictionary<string, string> it in d.Items)
				{
					VodGenre g = new VodGenre(DataItems.Get(it, "id"), DataItems.Get(it, "title"));
					g.Alias = DataItems.Get(it, "alias");
					// Entries that are empty or have no title are dropped.
					if (!g.IsEmpty && !string.IsNullOrEmpty(g.Caption))
						res.Add(g);
				}
			}
			catch (Exception e)
			{
				err = "Crash in VodRequestGenresCommand json parser";
				ApiManagerBase.m_Log.WriteLine(err + " " + e.ToString());
			}
			// On any error, whether from the answer or from a parse crash, the receiver gets null
			// instead of a partial list, along with the message. OnError likewise passes null.
			m_Proc(string.IsNullOrEmpty(err) ? res : null, err, m_Root);
			return string.IsNullOrEmpty(err);
		}

		public override void OnError(string err, ref bool repeat)
		{
			base.OnError(err, ref repeat);
			m_Proc(null, err, m_Root);
		}
	}
}
