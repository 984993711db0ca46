/*
 * Downloads the programme guide one day per step and attaches the events to matching channels in
 * the channel list. On the first step, the earliest stored update time of the known channels
 * decides how many days can be skipped. Each later step asks for the day given by the step number.
 * The JSON reply is walked token by token. Events are gathered per channel and handed to
 * ApplyChannel when the channel's array closes. Every imported channel then has
 * GenerationOfDuration called on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Tools;
using Providers.OTTBase;
using BaseTypes;
using ChList;
using EPG.Data;

namespace Providers.CydanorTV.API
{
	//3.3.1 получить телепрограмму  
	internal class GuideCommand : GuideBaseCommand
	{
		internal GuideCommand(ApiManagerBase manager, OTTBaseProvider p)
			: base(manager, p)
		{
		}
		protected override int GetStepCount()
		{
			// Steps 0 to 14 cover the days from 7 days before today to 7 days after it (see the
			// dtime offset in MakeUrl).
			return 15;
		}
		//список каналов для пропуска ставшие неактуальными
		private List<EpgChannelItem> OldEpgChannels = new List<EpgChannelItem>();
		//сколько шагов пропустили
		private int _SkipSteps = 0;
			
		protected override string MakeUrl()
		{
			string url;
			// The skip is worked out only once, on step 0, and is then added to m_Step so that all
			// later steps start from it.
			if (m_Step == 0)
			{
				EpgChannelItem.GetOldChannelsFromBase(ApiManagerBase, ApiManagerBase.GetProviderType().GetDeviceID(), OldEpgChannels);
				// вычисляем сколько шагов можно пропустить  
				//минимальная дата обновдения любого из каналов
				DateTime dateMin = DateTime.MaxValue;
				for (int i = 0; i < OldEpgChannels.Count; i++)
				{
					//Время обновления канала
					DateTime dt = OldEpgChannels[i].LastTime;
					// Channels with no stored update time (MinValue) are left out, so they cannot
					// pull the minimum down.
					if (dt > DateTime.MinValue)
					{
						if (dt < dateMin)
							dateMin = dt;
					}
				}
				if (dateMin > DateTime.MinValue && dateMin < DateTime.MaxValue)
				{
					// Example: if the earliest update is 2 days ahead of today, the skip is 2 + 7
					// = 9 and the first request is for day +2. If it was 10 days ago, the result
					// is -3 and is clamped to 0.
					_SkipSteps = (int)((dateMin.Date - DateTime.Today).TotalDays + 7);
					if (_SkipSteps < 0)
						_SkipSteps = 0;
					m_Step += _SkipSteps;
				}
				
			}
			// Step k asks for the day starting at today's midnight plus (k - 7) days, sent as UTC
			// Unix seconds.
			url = string.Format("{0}/json/epg3?{1}={2}&dtime={3}&period={4}",
				ApiManagerBase.GetProviderType().ApiServerUrl,
				ApiManagerBase.m_Session2.m_SidName, ApiManagerBase.m_Session2.m_SID,
				ApiCommand.ConvertToUnixTimestampS(DateTime.Today.ToUniversalTime() + TimeSpan.FromDays(m_Step - 7)),
				24*1);
			return url;
		}
		protected override string GetDebugXmlText()
		{
			return File.ReadAllText(@"D:\temp\cydanorTV\epg.xml");
		}
		/// <summary>
		/// Reads JSON despite its name. ut_start and progname fill the current event, and the event
		/// is kept when an object closes at Epg level and has a time. An id element switches to a
		/// new channel. The end of an array flushes the gathered events to that channel.
		/// </summary>
		protected override bool ParseXml(string text)
		{
			try
			{
				ELevel level = ELevel.Root;
				EpgItem epgItem = null;
				List<EpgItem> list = new List<EpgItem>();
				string cid = null;
				
				JsonReader reader = new JsonReader(text);
				while (reader.Read())
				{
					switch (reader.Token)
					{
						case JsonReader.EToken.String:
						case JsonReader.EToken.NotString:
							switch (CfgString.ToLower(reader.PropertyName))
							{
								case "ut_start":
									string stime = reader.Value.Trim();
									long tt;
                                    if (long.TryParse(stime, out tt))
									{
										// The time or the name can arrive first, so either one
										// creates the pending event.
										if(epgItem == null)
											epgItem =new EpgItem();
										epgItem.Time = ApiCommand.ConvertFromUnixTimestamp(tt);
									}
									break;
								case "progname":
									if (epgItem == null)
										epgItem = new EpgItem();
									epgItem.Text = ApiCommand.DecodeFromXml(reader.Value);
									break;
								case "id":
									cid = reader.Value;
									level = ELevel.Channel;
									break;
								case "error":
									((ApiManager)ApiManagerBase).ErrorJsonHelper(reader);
									break;
							}
							break;
						case JsonReader.EToken.StartArray:
							switch (CfgString.ToLower(reader.PropertyName))
							{
								case "epg":
									level = ELevel.Channel;
									break;
							}
							break;
						// Arrays that gathered no events are skipped, so cid is kept until a
						// non-empty array closes.
						case JsonReader.EToken.EndArray:
							if (list.Count > 0)
							{
								ApplyChannel(cid, list);
								list.Clear();
								cid = "";
							}
							break;
						case JsonReader.EToken.StartObject:
							switch (CfgString.ToLower(reader.PropertyName))
							{
								case "epg":
									level = ELevel.Epg;
									break;
							}
							break;
						case JsonReader.EToken.EndObject:
							if (level == ELevel.Epg)
							{
								// Events without a parsed start time are not added. They stay
								// pending, so the next fields are merged into the same item.
								if(epgItem != null && epgItem.Time != DateTime.MinValue )
								{
									list.Add(epgItem);
									epgItem = null;
								}
							}
							break;
					}
				}
			}
			catch (Exception e)
			{
				ApiManagerBase.m_Log.WriteLine("Crash in ChannelList Xml parser: " + e.ToString());
				return false;
			}
			foreach (ImportEpgChannel ch in m_Result)
			{
				ch.GenerationOfDuration();
			}
			return true;
		}

		/// <summary>
		/// Adds the parsed events to the import entry for a channel. Nothing happens when the ID is
		/// empty, the channel is not in the channel list, or m_Result is null. An existing entry
		/// with an equal ID is reused; otherwise a new one copies the channel's parameters.
		/// </summary>
		private void ApplyChannel(string cid, List<EpgItem> list)
		{
			if (string.IsNullOrEmpty(cid))
				return;
			ChannelID chid = new ChannelID(new OttID(EOttIdType.Channel, cid), ApiManagerBase.GetProviderType().GetDeviceID());
			var ch = ChannelList._m.FindChannel(chid);
			if (ch == null)
				return;

			ImportEpgChannel epg = null;
			if (m_Result == null)
				return;
			foreach (ImportEpgChannel im in m_Result)
			{
				if (im.ChannelID.CompareIDes(ch.m_ID) == 0)
				{
					epg = im;
					break;
				}
			}
			if (epg == null)
			{
				epg = new ImportEpgChannel();
				epg.CopyChannelParameters(ch);
				m_Result.Add(epg);
			}

			var langid = LanguageID.Default().UIntValue;
			foreach (var item in list)
			{
				EpgEvent ev = new EpgEvent();
				ev.UtcTime = item.Time;

				string ewent = item.Text;
				string detail = "";
				// Text is split at the first newline into a title and details, both trimmed.
				// "News\nEvening edition" gives "News" and "Evening edition". With no newline, or
				// a newline at index 0, all the text is the title and the details are empty.
				int i = item.Text.IndexOf('\n');
				if (i > 0)
				{
					ewent = item.Text.Substring(0, i).Trim();
					detail = item.Text.Substring(i+1).Trim();

				}
				ev.Strings.Add(langid, new EpgEventText(ewent, detail));
				epg.EpgEvents.Add(ev);
			}
		}

		internal static string EpgAliasFileID = "CydanorTV";

		private class EpgItem
		{
			internal DateTime Time;
			internal string Text;
		};

		private enum ELevel
		{
			Root,
			Channel,
			Epg,
		}
	}
}
