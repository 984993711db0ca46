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
		private OTTBaseProvider m_Provider;

		private StalkerApiManager ApiManager
		{
			get { return (StalkerApiManager)ApiManagerBase; }
		}

		internal GuideCommand(StalkerApiManager api, OTTBaseProvider p)
			: base(api, p)
		{
			m_Provider = p;
		}

		protected override int GetStepCount()
		{
			return OldEpgChannels.Count;
		}

		protected override string MakeUrl()
		{
			if (m_Step == 0)
				EpgChannelItem.GetOldChannelsFromBase(ApiManagerBase, m_Provider.GetDeviceID(), OldEpgChannels);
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
				JsonReader r = new JsonReader(text);
				EpgEvent ev = null;
				string name = "", descr = "";
				long stop = 0;
				while (r.Read())
				{
					switch (r.Token)
					{
						case JsonReader.EToken.StartObject:
							ev = new EpgEvent();
							name = "";
							descr = "";
							stop = 0;
							break;
						case JsonReader.EToken.EndObject:
							if (ev != null && ev.UtcTime != DateTime.MinValue)
							{
								if (stop > 0)
									ev.Duration = ConvertFromUnixTimestamp(stop) - ev.UtcTime;
								ev.Strings.Add(lang, new EpgEventText(name, descr));
								ch.EpgEvents.Add(ev);
							}
							ev = null;
							break;
						case JsonReader.EToken.String:
						case JsonReader.EToken.NotString:
							if (ev == null)
								break;
							switch (CfgString.ToLower(r.PropertyName))
							{
								case "start_timestamp":
									{
										long t;
										if (long.TryParse(r.Value, out t))
											ev.UtcTime = ConvertFromUnixTimestamp(t);
									}
									break;
								case "stop_timestamp":
									long.TryParse(r.Value, out stop);
									break;
								case "name":
									name = r.Value;
									break;
								case "descr":
									descr = r.Value;
									break;
							}
							break;
					}
				}
			}
			catch (Exception e)
			{
				ApiManagerBase.m_Log.WriteLine("Crash in GuideCommand json parser " + e.ToString());
				return false;
			}
			if (ch.EpgEvents.Count > 0)
				m_Result.Add(ch);
			return true;
		}
	}
}
