/*
 * Fills the guide for the channels already stored under the LanviTix device, with one download per
 * channel and day. Each channel owns five consecutive steps: today, +1, -1, +2 and -2 days.
 * MakeUrl maps m_Step to a channel and a day, seeds _EpgItems with the channel's stored events
 * when the channel changes, and skips days older than the last stored day. ParseXml appends each
 * downloaded event to _EpgItems. ApplyEpgListToResult hands the buffer to m_Result when the
 * channel changes, when today's request for it fails, or after the last step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BaseTypes;
using EPG;
using EPG.Data;
using Providers.OTTBase;
using Tools;

namespace Providers.LanviTix
{
	class GuideCommand : GuideBaseCommand
	{
		static int DaysInEPG = 2;
		/// <summary>
		/// With DaysInEPG at 2 this gives 5 steps per channel: today plus two days each way.
		/// </summary>
		static int StepsPerChannel = (DaysInEPG * 2) + 1;
		private uint _LanguageID;

		internal static string EpgAliasFileID = "LanviTix";

		private EpgChannelItem _CurrentEpgChannel;
		private DateTime _LastEventInBase;
		private List<EpgEvent> _EpgItems = new List<EpgEvent>();

		private List<EpgChannelItem> OldEpgChannels = new List<EpgChannelItem>();

		internal GuideCommand(OTTBaseProvider p)
			: base(LanviTixApiManager._m, p)
		{
			// Every event title is stored under this default language ID.
			_LanguageID = EPG.EpgInstance.MainStorage.MainBaseDefaultLanguage.UIntValue;

		}

		protected override string GetDebugXmlText()
		{
			return File.ReadAllText("D:\\temp\\LanviTix\\epg.xml");
		}

		protected override int GetStepCount()
		{
			// Example: 3 stored channels give 15 steps.
			return OldEpgChannels.Count*(DaysInEPG*2+1);
		}

		/// <summary>
		/// Packs the buffered events of _CurrentEpgChannel into one ImportEpgChannel for m_Result
		/// and clears the buffer, so _CurrentEpgChannel must already name the channel whose events
		/// _EpgItems holds.
		/// </summary>
		private void ApplyEpgListToResult()
		{
			var ie = new ImportEpgChannel();
			
			if (_CurrentEpgChannel.Channel != null)
			{
				ie.CopyChannelParameters(_CurrentEpgChannel.Channel);
			}

			ie.AddAndSortList(_EpgItems);
			ie.GenerationOfDuration();

			ApiManagerBase.m_Log.WriteLine(string.Format("Import epg channel {0} - {1} items", _CurrentEpgChannel.Channel.m_Caption, _EpgItems.Count));

			m_Result.Add(ie);

			_EpgItems.Clear();
		}

		protected override string MakeUrl()
		{
			// The channel list is loaded once, on the first step, and reused for all later steps.
			if (m_Step == 0)
			{
				EpgChannelItem.GetOldChannelsFromBase(ApiManagerBase, Providers.Devices.NetProviders.g_LanviTix.m_BaseDeviceID.m_ID, OldEpgChannels);
			}

			// When no channels are stored, an empty string is returned instead of a URL.
			if (OldEpgChannels.Count == 0) return "";

			DateTime time = DateTime.Today;
			int id = 0;
			do
			{
				// Example: step 7 gives channel 1 and day slot 2, which is yesterday.
				id = m_Step / StepsPerChannel;
				int epgDay = m_Step % StepsPerChannel;

				// On the first step of a new channel, the previous channel's buffer is flushed
				// before the new one is seeded.
				if (_CurrentEpgChannel != OldEpgChannels[id])
				{
					if (_EpgItems.Count > 0)
					{
						ApplyEpgListToResult();

					}

					_EpgItems.Clear();

					_CurrentEpgChannel = OldEpgChannels[id];

					if (_CurrentEpgChannel.EpgChannel != null && _CurrentEpgChannel.EpgChannel.Events.Count>0)
					{
						_LastEventInBase = _CurrentEpgChannel.LastTime;
						_LastEventInBase = _LastEventInBase.Date;

						// The stored events carry the channel's guide shift, which the import adds
						// again: they go in with it taken back.
						TimeSpan shift = _CurrentEpgChannel.Channel == null ? TimeSpan.Zero : _CurrentEpgChannel.Channel.m_EpgShift;
						lock (_CurrentEpgChannel.EpgChannel)
						{
							foreach (EpgEvent stored in _CurrentEpgChannel.EpgChannel.Events)
							{
								EpgEvent ev = stored.Clone();
								ev.UtcTime -= shift;
								_EpgItems.Add(ev);
							}
						}

						// Stored events that start after midnight of the last stored day are
						// dropped, because that day is downloaded again; the i-- keeps the index
						// on the element that moved into the removed place.
						for (int i = 0; i < _EpgItems.Count; i++)
						{
							if (_EpgItems[i].UtcTime > _LastEventInBase)
							{
								_EpgItems.RemoveAt(i--);
							}
						}
					}
				}

				// Odd slots go forward and even slots go back: slot 1 is +1 day, 2 is -1, 3 is +2
				// and 4 is -2.
				if (epgDay > 0)
				{
					if ((epgDay%2) == 1)
						time += TimeSpan.FromDays((epgDay + 1)/2);
					else
					{
						time -= TimeSpan.FromDays(epgDay/2);
					}
				}

				// A day before the last stored day is already in the base, so the step is skipped
				// and the loop tries the next slot.
				if (time < _LastEventInBase)
					m_Step++;

			} while (time < _LastEventInBase && m_Step < GetStepCount());

			// The day is sent as DDMMYY, each part as two digits, with the year taken modulo 100.
			string time_req = string.Format("{0:00}{1:00}{2:00}", time.Day, time.Month, time.Year%100);

			string url = string.Format("{0}/api/json/epg/{1}/{2}.json",
				ApiManagerBase.GetProviderType().ApiServerUrl,
				OldEpgChannels[id].Channel.m_ID.m_TransponderID,
				time_req);

			return url;
		}

		public override void OnError(string err, ref bool repeat)
		{
			// A failure on slot 0 (today) drops the channel's other four days. The buffer is
			// flushed, m_Step jumps to the next channel's first slot, and the request repeats only
			// while steps remain.
			if (m_Step % StepsPerChannel == 0)
			{
				if (_EpgItems.Count > 0)
				{
					ApplyEpgListToResult();
				}

				m_Step += StepsPerChannel;
				repeat = m_Step < GetStepCount();
			}
			else
			{
				base.OnError(err, ref repeat);

				// If the base handling leaves m_Step on a channel boundary, the finished channel's
				// buffer is flushed here.
				if (m_Step%StepsPerChannel == 0)
				{
					if (_EpgItems.Count > 0)
					{
						ApplyEpgListToResult();
					}
				}
			}
		}

		protected override bool ParseXml(string text)
		{
			// A reply that is not a JSON object counts as a failed request; the repeat flag set by
			// OnError is discarded and true is returned.
			if (string.IsNullOrEmpty(text) || text[0] != '{')
			{
				bool f = false;
				OnError("", ref f);
				return true;
			} 

			EpgEvent ee = null;

			JsonReader r = new JsonReader(text);
			try
			{
				while (r.Read())
				{
					switch (r.Token)
					{
						case JsonReader.EToken.EndArray:
							break;
						case JsonReader.EToken.EndObject:
							{
								if (ee != null)
								{
									// An event without "progname" gets an empty title, so every
									// event has text in the default language.
									if (ee.Strings.Count == 0)
									{
										ee.Strings.Add(_LanguageID, new EpgEventText("",""));
									}
									_EpgItems.Add(ee);
								}

								ee = null;
							}
							break;
						case JsonReader.EToken.PropertyName:
							{
								if (ee == null) ee = new EpgEvent();
							}
							break;
						case JsonReader.EToken.String:
							{
								switch (CfgString.ToLower(r.PropertyName))
								{
									case "ut_start":
										{
											string v = r.Value;
											ulong secs;
											// An unparsable ut_start leaves secs at 0, and that 0
											// is what ConvertFromUnixTimestamp receives.
											ulong.TryParse(v, out secs);

											ee.UtcTime = ConvertFromUnixTimestamp(secs);

										}
										break;
									case "progname":
										{
											ee.Strings.Add(_LanguageID, new EpgEventText(r.Value, ""));
										}
										break;
								}
							}
							break;
					}
				}

			}
			catch (Exception e)
			{
				LanviTixApiManager._m.m_Log.WriteLine("Crash in import guide: " + e.ToString());
			} 

			// On the last step no later channel change will flush the buffer, so it is applied
			// here.
			if (m_Step+1 == GetStepCount())
			{
				if (_EpgItems.Count > 0)
				{
					ApplyEpgListToResult();
				}

			}
			return true;
		}
	}
}
