using System;
using System.Collections.Generic;
using BaseTypes;
using ChList.Import;
using Providers.OTTBase;
using Tools;

namespace Providers.Stalker.API
{
	/// <summary>
	/// All TV channels of the portal (itv get_all_channels). The stream command of a channel is
	/// kept as its address behind the temporary-link marker; GetUrlCommand turns it into a link.
	/// </summary>
	class ChannelListCommand : ChannelListBaseCommand
	{
		private StalkerApiManager ApiManager
		{
			get { return (StalkerApiManager)ApiManagerBase; }
		}

		internal ChannelListCommand(StalkerApiManager api, OTTBaseProvider ownProvider)
			: base(api, ownProvider)
		{
		}

		protected override string MakeUrl()
		{
			return string.Format("{0}/server/load.php?type=itv&action=get_all_channels&JsHttpRequest=1-xml", ApiManager.GetStalkerAPIUrl());
		}

		public override Dictionary<string, string> GetExtHeaders()
		{
			return ApiManager.GetExtHeaders(false);
		}

		/// <summary>
		/// Reads the objects of the "data" array; fields of objects nested in a channel (its
		/// link list) are skipped.
		/// </summary>
		protected override List<BaseImportedChannel> ParseText(string text, ref bool isrepeat)
		{
			List<BaseImportedChannel> res = new List<BaseImportedChannel>();
			try
			{
				DataItems d = new DataItems(text, "data");
				string err = d.GetError();
				if (!string.IsNullOrEmpty(err))
				{
					ApiManagerBase.m_Log.WriteLine("Channel list error: " + err);
					return null;
				}
				foreach (Dictionary<string, string> it in d.Items)
				{
					string id = DataItems.Get(it, "id");
					if (id == "")
						continue;
					BaseImportedChannel ch = new BaseImportedChannel();
					ch.ID = new OttID(EOttIdType.Ch_number, id);
					ch.Name = DataItems.Get(it, "name");
					ch.ChannelNumber = MyStrings.SafeToInt(DataItems.Get(it, "number"));
					ch.Url = StalkerApiManager.TMP_LINK_MARKER + DataItems.Get(it, "cmd");
					ch.IconUrl = DataItems.Get(it, "logo");
					string cat;
					if (ApiManager.Categories.TryGetValue(DataItems.Get(it, "tv_genre_id"), out cat))
						ch.Сategory = cat;
					ch.IsProtected = DataItems.Get(it, "censored") == "1";
					int h = MyStrings.SafeToInt(DataItems.Get(it, "tv_archive_duration"));
					if (h > 0)
					{
						ch.ArchiveRecordTime = TimeSpan.FromHours(h);
						ch.CatchupType = ECatchupType.TypeUtcArchive;
					}
					res.Add(ch);
				}
			}
			catch (Exception e)
			{
				ApiManagerBase.m_Log.WriteLine("Crash in ChannelListCommand json parser " + e.ToString());
				return null;
			}
			return res;
		}
	}
}
