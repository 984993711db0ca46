/*
 * Builds the program guide by downloading two XML files for each channel already stored in the
 * base. An even step fetches the week schedule and the following odd step the archive of the same
 * channel, so step n serves channel n >> 1. The even step creates the ImportEpgChannel and records
 * the earliest weekly start in _MinDataTime. The odd step adds archive events up to that time,
 * sorts all events and commits the channel to m_Result. OnError keeps this pairing when a download
 * fails.
 */
using Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BaseTypes;
using EPG.Data;
using Providers.OTTBase;
using ChList.Import;

namespace Providers.ShuraTV
{
	class GuideCommand: GuideBaseCommand
	{
		internal static string EpgAliasFileID = "ShuraTV";

		private DateTime _MinDataTime;

		private ImportEpgChannel m_CurrentChannel;

		private class TextItem
		{
			internal string Caption = "";
			internal string Description = "";
			internal DateTime Start = DateTime.MinValue;
			internal DateTime Stop = DateTime.MinValue;
			internal TimeSpan Duration = TimeSpan.Zero;
			internal bool IsArchive = false;
		}

		internal GuideCommand(OTTBaseProvider p): base(ShuraTVApiManager._m, p)
		{
		}

		protected override string GetDebugXmlText()
		{
			return File.ReadAllText(@"D:\temp\Shura TV\epg.xml");
		}

		List<EpgChannelItem> OldEpgChannels = new List<EpgChannelItem>();

		/// <summary>
		/// Two steps per known channel; the list is filled by MakeUrl at step 0.
		/// </summary>
		protected override int GetStepCount()
		{
			return OldEpgChannels.Count * 2;
		}

		protected override string MakeUrl()
		{
			if(m_Step == 0)
			{
				EpgChannelItem.GetOldChannelsFromBase(ApiManagerBase, Providers.Devices.NetProviders.g_ShuraTV.m_BaseDeviceID.m_ID, OldEpgChannels);
			}

			if(OldEpgChannels.Count == 0) return "";
			// The server root is everything before the first '/' after "://" in the first
			// channel's stream URL; if either is missing, an empty URL is returned.
			int i = OldEpgChannels[0].Channel.m_Url.IndexOf("://");
			if(i < 0) return "";
			i = OldEpgChannels[0].Channel.m_Url.IndexOf('/', i + 3);
			if(i < 0) return "";

			var z1 = OldEpgChannels[0].Channel.m_Url.Substring(0, i);

			// E.g. step 4 gives channel index 2 and its week file, and step 5 the archive file of
			// the same channel.
			var url = String.Format("{0}/{1}/epg/{2}.xml", z1, OldEpgChannels[m_Step >> 1].ID, (m_Step % 2 == 0)? "week": "archive");
			return url;
		}

		public override void OnError(string err, ref bool repeat)
		{
			// After a failed archive step the channel is still committed if its week step produced
			// events. After a failed week step the channel is created anyway, and _MinDataTime
			// stays at MaxValue, so no archive event is dropped by time.
			if(m_Step % 2 == 1)
			{
				if(m_CurrentChannel.EpgEvents.Count > 0)
				{
					m_CurrentChannel.EpgEvents.MySort();
					m_Result.Add(m_CurrentChannel);
				}
			}
			else
			{
				_MinDataTime = DateTime.MaxValue;

				m_CurrentChannel = new ImportEpgChannel();
				m_CurrentChannel.CopyChannelParameters(OldEpgChannels[m_Step >> 1].Channel);
			}

			base.OnError(err, ref repeat);
		}

		protected override bool ParseXml(string text)
		{
			base.ParseXml(text);

			if(m_Step % 2 == 0)
			{
				_MinDataTime = DateTime.MaxValue;

				m_CurrentChannel = new ImportEpgChannel();
				m_CurrentChannel.CopyChannelParameters(OldEpgChannels[m_Step >> 1].Channel);
			}

			if(!String.IsNullOrEmpty(text))
			{
				var textItem = new TextItem();
				try
				{
					using(StringReader txtRead = new StringReader(text))
					{
						using(var xmlRead = MyFileFunctions.CreateXmlReader(txtRead))
						{
							while(xmlRead.Read())
							{
								switch(xmlRead.NodeType)
								{
									case XmlNodeType.Element:
										switch(CfgString.ToLower(xmlRead.Name))
										{
											case "event":
												break;
											case "name":
												textItem.Caption = xmlRead.ReadString();
												break;
											case "text":
												textItem.Description = xmlRead.ReadString();
												break;
											case "start_time":
											{
												long zz;
												var s = xmlRead.ReadString().Trim();
												if(long.TryParse(s, out zz))
												{
													textItem.Start =OTTBase. ApiCommand.ConvertFromUnixTimestamp(zz);
													// Only week events move the minimum; archive starts
													// are compared against it in AddNewEventItem.
													if(m_Step % 2 == 0)
													{
														if(_MinDataTime > textItem.Start)
														{
															_MinDataTime = textItem.Start;
														}
													}
												}
												break;
											}
											case "duration":
												var s96 = xmlRead.ReadString();
												var i = MyStrings.SafeToInt(s96);
												textItem.Duration = TimeSpan.FromSeconds(i);
												break;
											case "ch_id":
												break;
										}
										break;
									case XmlNodeType.EndElement:
										switch(CfgString.ToLower(xmlRead.Name))
										{
											case "event":
												{
													AddNewEventItem(m_CurrentChannel, textItem);
													textItem = new TextItem();
												}
												break;
											case "category":
												break;
										}
										break;
								}
							}
						}
					}
				}
				catch
				{
					((ShuraTVApiManager)ApiManagerBase).m_Log.WriteLine("Crash in ChannelList Xml parser");
					return true;
				}
			}

			// Empty text skips parsing, but the archive step still commits the channel.
			if(m_Step % 2 == 1)
			{
				m_CurrentChannel.EpgEvents.MySort();
				m_Result.Add(m_CurrentChannel);
			}

			return true;
		}

		/// <summary>
		/// On the archive step, events are marked as archive, and any event starting after the
		/// earliest week start is dropped, so the two files do not overlap. Text is stored under
		/// the default language only.
		/// </summary>
		private void AddNewEventItem(ImportEpgChannel ch, TextItem srItem)
		{
			if(m_Step % 2 == 1)
			{
				srItem.IsArchive = true;
				if(_MinDataTime < srItem.Start)
				{
					return;
				}
			}

			EpgEvent ev = new EpgEvent();
			ev.UtcTime = srItem.Start;
			ev.Duration = srItem.Duration;
			ev.IsArchive = srItem.IsArchive;

			var nd = srItem.Description;

			EpgEventText txt = new EpgEventText(srItem.Caption, nd);

			ev.Strings.Add(LanguageID.Default().UIntValue, txt);

			ch.EpgEvents.Add(ev);
		}
	}
}
