/*
 * Fetches the guide one channel per step. Step 0 reloads the provider's channels from the base
 * into m_Channels. Each step asks get_short_epg for that channel, with a limit of
 * EventsPerChannel. Each answer with usable events becomes one sorted ImportEpgChannel in
 * m_Result, and texts are stored under the main storage's default language, read once in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BaseTypes;
using EPG.Data;
using Providers.OTTBase;
using Providers.Stalker.API;
using Tools;

namespace Providers.XtreamCodes
{
	/// <summary>
	/// The guide of the panel: get_short_epg for each channel of the provider's list (one request
	/// a channel); titles and descriptions come base64-coded.
	/// </summary>
	class GuideCommand : GuideBaseCommand
	{
		internal const int EventsPerChannel = 100;
		internal static string EpgAliasFileID = "XtreamCodes";

		private List<EpgChannelItem> m_Channels = new List<EpgChannelItem>();
		private uint m_LanguageID;

		internal GuideCommand(OTTBaseProvider p)
			: base(XtreamCodesApiManager._m, p)
		{
			m_LanguageID = EPG.EpgInstance.MainStorage.MainBaseDefaultLanguage.UIntValue;
		}

		protected override int GetStepCount()
		{
			return m_Channels.Count;
		}

		protected override string MakeUrl()
		{
			if (m_Step == 0)
			{
				// Clearing before the reload keeps a restarted command from doubling the list.
				m_Channels.Clear();
				EpgChannelItem.GetOldChannelsFromBase(ApiManagerBase, OwnProvider.GetDeviceID(), m_Channels);
			}
			if (m_Step >= m_Channels.Count)
				return "";
			return ((XtreamCodesApiManager)ApiManagerBase).MakeApiUrl("get_short_epg") + "&stream_id=" + m_Channels[m_Step].ID + "&limit=" + EventsPerChannel;
		}

		static string FromBase64(string s)
		{
			try
			{
				return Encoding.UTF8.GetString(Convert.FromBase64String(s));
			}
			catch (FormatException)
			{
				// Text that is not valid base64 is kept as it came.
				return s;
			}
		}

		protected override bool ParseXml(string text)
		{
			if (m_Step >= m_Channels.Count)
				return false;
			DataItems j = new DataItems(text, "epg_listings");
			if (!j.Recognized)
				return false;
			List<EpgEvent> events = new List<EpgEvent>();
			foreach (Dictionary<string, string> it in j.Items)
			{
				long start, stop;
				// An event needs both timestamps and a stop after the start. For example, start
				// 1000 and stop 4600 give a one-hour event, while a stop equal to the start is
				// skipped.
				if (!long.TryParse(DataItems.GetNotNull(it, "start_timestamp"), out start) || !long.TryParse(DataItems.GetNotNull(it, "stop_timestamp"), out stop) || stop <= start)
					continue;
				EpgEvent e = new EpgEvent();
				e.UtcTime = DateTimeOffset.FromUnixTimeSeconds(start).UtcDateTime;
				e.Duration = TimeSpan.FromSeconds(stop - start);
				e.Strings.Add(m_LanguageID, new EpgEventText(FromBase64(DataItems.GetNotNull(it, "title")), FromBase64(DataItems.GetNotNull(it, "description"))));
				events.Add(e);
			}
			if (events.Count > 0)
			{
				ImportEpgChannel ie = new ImportEpgChannel();
				ie.CopyChannelParameters(m_Channels[m_Step].Channel);
				ie.AddAndSortList(events);
				m_Result.Add(ie);
			}
			return true;
		}
	}
}
