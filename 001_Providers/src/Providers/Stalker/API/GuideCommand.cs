/*
 * Fetches the guide one channel per step. At step 0, MakeUrl loads the provider's known channels
 * from the base into OldEpgChannels, and that list's length is the step count. Each step's answer
 * is parsed into one ImportEpgChannel, which is added to m_Result.
 */
using System;
using System.Collections.Generic;
using BaseTypes;
using EPG.Data;
using Providers.OTTBase;
using Tools;

namespace Providers.Stalker.API
{
	/// <summary>
	/// Guide of the portal's channels, one request per channel of the channel list (itv
	/// get_short_epg).
	/// </summary>
	class GuideCommand : GuideBaseCommand
	{
		private List<EpgChannelItem> OldEpgChannels = new List<EpgChannelItem>();

		private StalkerApiManager ApiManager
		{
			get { return (StalkerApiManager)ApiManagerBase; }
		}

		internal GuideCommand(StalkerApiManager api, OTTBaseProvider p)
			: base(api, p)
		{
		}

		protected override int GetStepCount()
		{
			return OldEpgChannels.Count;
		}

		protected override string MakeUrl()
		{
			// The list is filled only on step 0. Later steps index into it, and a step past its
			// end gives an empty URL.
			if (m_Step == 0)
				EpgChannelItem.GetOldChannelsFromBase(ApiManagerBase, OwnProvider.GetDeviceID(), OldEpgChannels);
			if (m_Step >= OldEpgChannels.Count)
				return "";
			return string.Format("{0}/server/load.php?type=itv&action=get_short_epg&ch_id={1}&size=100&JsHttpRequest=1-xml", ApiManager.GetStalkerAPIUrl(), OldEpgChannels[m_Step].ID);
		}

		public override Dictionary<string, string> GetExtHeaders()
		{
			return ApiManager.GetExtHeaders(false);
		}

		/// <summary>
		/// Each object of the answer with a start time is an event of the step's channel.
		/// </summary>
		protected override bool ParseXml(string text)
		{
			ImportEpgChannel ch = new ImportEpgChannel();
			ch.CopyChannelParameters(OldEpgChannels[m_Step].Channel);
			uint lang = LanguageID.Default().UIntValue;
			try
			{
				foreach (Dictionary<string, string> it in new DataItems(text, "js").Items)
				{
					long start, stop;
					// Items without a numeric start_timestamp are skipped. A missing or zero stop
					// keeps the event's default duration.
					if (!long.TryParse(DataItems.Get(it, "start_timestamp"), out start))
						continue;
					EpgEvent ev = new EpgEvent();
					ev.UtcTime = ConvertFromUnixTimestamp(start);
					if (long.TryParse(DataItems.Get(it, "stop_timestamp"), out stop) && stop > 0)
						ev.Duration = ConvertFromUnixTimestamp(stop) - ev.UtcTime;
					ev.Strings.Add(lang, new EpgEventText(DataItems.Get(it, "name"), DataItems.Get(it, "descr")));
					ch.EpgEvents.Add(ev);
				}
			}
			catch (Exception e)
			{
				ApiManagerBase.m_Log.WriteLine("Crash in GuideCommand json parser " + e.ToString());
				return false;
			}
			// A channel with no events adds nothing to the result, but the step still counts as
			// parsed. A parser exception is logged and returns false.
			if (ch.EpgEvents.Count > 0)
				m_Result.Add(ch);
			return true;
		}
	}
}
