// GuideCommand.cs
//

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using EPG.Data;
using Providers.OTTBase;
using Tools;

namespace Providers.RodinaTV
{
	/// <summary>
	/// Downloads programme guides in batches for the channels already stored in the EPG database,
	/// and matches each returned channel to the channel list.
	/// </summary>
	internal class GuideCommand : GuideBaseCommand
	{
		/// <summary>
		/// Filled from the database at step 0; each later step reads its batch from here by index.
		/// </summary>
		private List<EpgChannelItem> OldEpgChannels = new List<EpgChannelItem>();

		internal GuideCommand(OTTBaseProvider p)
			: base(RodinaTVApiManager._m, p)
		{ }

		/// <summary>
		/// Number of channels asked for in one request.
		/// </summary>
		private static int StepSize = 7;
		protected override int GetStepCount()
		{
			// Rounds up: 15 channels give (15+6)/7 = 3 steps. The count is 0 until MakeUrl has
			// filled the list at step 0.
			return (OldEpgChannels.Count + StepSize - 1) / StepSize;
		}
		protected override string MakeUrl()
		{
			// The database is read only on the first step, so every batch comes from the same
			// list.
			if (m_Step == 0)
			{
				// loading epg ids from database
				EpgChannelItem.GetOldChannelsFromBase(ApiManagerBase, Providers.Devices.VirtualDevID.g_RodinaTvDeviceID.m_ID, OldEpgChannels);
			}

			// Starts high so the loop keeps the earliest LastTime of the batch, and the request
			// covers the channel that is furthest behind.
			DateTime maxTimeInBase = DateTime.MaxValue;

			string IDs = "";
			// The last batch may be short: with 15 channels, step 2 takes min(7, 15 - 14) = 1
			// channel.
			int maxItems = Math.Min(StepSize, OldEpgChannels.Count - m_Step * StepSize);
			for (int i = 0; i < maxItems; i++)
			{
				int index = StepSize * m_Step + i;

				if (IDs != "")
					IDs += ",";

				IDs += OldEpgChannels[index].ID;

				DateTime time = OldEpgChannels[index].LastTime;
				if (time < maxTimeInBase)
					maxTimeInBase = time;
			}
			// A channel with no stored time has LastTime MinValue, which becomes the minimum. The
			// start then falls back to today's local midnight in UTC minus the store period.
			if (maxTimeInBase == DateTime.MinValue)
			{
				maxTimeInBase = DateTime.Today.ToUniversalTime() - EpgDataStorage.BaseStorePeriod;
			}

			string t_start = ConvertToUnixTimestampS(maxTimeInBase);

			// The requested period is the store period plus 30 days, sent in whole seconds.
			TimeSpan ts = EpgDataStorage.BaseStorePeriod + TimeSpan.FromDays(30);
			// "number" carries the comma-joined batch of IDs, matched by position to the period
			// and start values; the reply is asked for gzip-compressed.
			string url = string.Format("{0}?token={1}&query=get_epg&key=period|number|start&value={2}|{3}|{4}&gzip=on", ApiManagerBase.m_Session2.m_Portal, ApiManagerBase.m_Session2.m_Token, (int)ts.TotalSeconds, IDs, t_start);
			return url;
		}

		internal static string EpgAliasFileID = "RodinaTV";


		/// <summary>
		/// Collects one programme's fields from the start of its row to the end of that row.
		/// </summary>
		private class TextItem
		{
			internal string Caption = "";
			internal string Description = "";
			internal DateTime Start = DateTime.MinValue;
			internal DateTime Stop = DateTime.MinValue;
			internal bool IsArchive = false;
			internal string Genre = "", Category = "";
		}
		/// <summary>
		/// Depth of the streaming parse: a channel row, a programme row inside it, and the genre or
		/// category arrays inside a programme.
		/// </summary>
		private enum ELevel { Root, Channel, EpgItem, ParametersCategories, ParametersGenres }
		/// <summary>
		/// ch and ChID gather the current channel and srItem the current programme. Each is reset
		/// when its row ends. An exception logs the error and returns false, and channels already
		/// added stay in m_Result.
		/// </summary>
		protected override bool ParseXml(string text)
		{
			ImportEpgChannel ch = new ImportEpgChannel();
			string ChID = "";
			TextItem srItem = new TextItem();

			ELevel level = ELevel.Root;

			try
			{
				using (StringReader sr = new StringReader(text))
				{
					using (XmlReader reader = MyFileFunctions.CreateXmlReader(sr))
					{
						DateTime utcNow = DateTime.UtcNow;
						while (reader.Read())
						{
							switch (reader.NodeType)
							{
								case XmlNodeType.Element:
									switch (CfgString.ToLower(reader.Name))
									{
										case "array":
											reader.MoveToAttribute(0);
											string attrName = "";
											if (CfgString.ToLower(reader.Name) == "name")
												attrName = CfgString.ToLower(reader.Value);
											int n = 0;
											if (reader.MoveToNextAttribute())
											{
												n = MyStrings.SafeToInt(reader.Value);
											}
											reader.MoveToElement();
											switch (attrName)
											{
												// The programmes array opens a channel's list of
												// programmes, so the next row start becomes a
												// programme.
												case "programmes":
													level = ELevel.Channel;
													break;
												// Categories and genres are treated as lists only
												// inside a programme; elsewhere the level does not
												// change.
												case "categories":
													if (level == ELevel.EpgItem)
													{
														level = ELevel.ParametersCategories;
													}
													break;
												case "genres":
													if (level == ELevel.EpgItem)
													{
														level = ELevel.ParametersGenres;
													}
													break;
											}

											break;
										case "item":
											if (reader.HasAttributes)
											{
												reader.MoveToAttribute(0);
												string attrName2 = "";
												if (CfgString.ToLower(reader.Name) == "name")
													attrName2 = CfgString.ToLower(reader.Value);

												reader.MoveToElement();
												string txt;
												switch (attrName2)
												{
													// These time items are skipped; only ut_start and
													// ut_stop are parsed, as Unix seconds.
													case "t_start":
													case "t_stop":
													case "curr_ut_stop":
													case "curr_ut_start":
														break;
													case "has_record":
														srItem.IsArchive = reader.ReadString() == "1";
														break;
													case "ut_stop":
														{
															long l;
															string s = reader.ReadString().Trim();
															// A value that does not parse leaves Start or Stop
															// at DateTime.MinValue.
															if (long.TryParse(s, out l))
															{
																srItem.Stop = GuideCommand.ConvertFromUnixTimestamp(l);
															}
														}
														break;
													case "ut_start":
														{
															long l;
															string s = reader.ReadString().Trim();
															if (long.TryParse(s, out l))
															{
																srItem.Start = GuideCommand.ConvertFromUnixTimestamp(l);
															}
														}
														break;

													// The channel number is matched to the channel list
													// when the channel row ends.
													case "number":
														ChID = reader.ReadString();
														break;
													case "title":
														srItem.Caption = GuideCommand.DecodeFromXml(reader.ReadString());
														break;
													case "desc":
														srItem.Description = GuideCommand.DecodeFromXml(reader.ReadString());
														break;
													case "message":
														txt = reader.ReadString();
														ApiManagerBase.m_Log.WriteLine("Error in ChannelListCommand Xml parser :" + txt);
														break;
												}

												break;
											}
											else
											{
												// get array parameter strings
												switch (level)
												{
													case ELevel.ParametersGenres:
														if (!string.IsNullOrEmpty(srItem.Genre))
															srItem.Genre += ", ";
														srItem.Genre += reader.ReadString();
														break;
												}

												switch (level)
												{
													case ELevel.ParametersCategories:
														if (!string.IsNullOrEmpty(srItem.Category))
															srItem.Category += ", ";
														srItem.Category += reader.ReadString();
														break;
												}
											}
											break;
										// Each row start goes one level deeper: Root to Channel,
										// and Channel to a programme.
										case "row":
											switch (level)
											{
												case ELevel.Root:
													level = ELevel.Channel;
													break;
												case ELevel.Channel:
													level = ELevel.EpgItem;
													break;
											}

											break;
									}
									break;

								case XmlNodeType.EndElement:
									switch (CfgString.ToLower(reader.Name))
									{
										case "array":
											// Closing any array inside a programme returns to the
											// programme level, so its later items still go to
											// srItem.
											switch (level)
											{
												case ELevel.EpgItem:
												case ELevel.ParametersGenres:
												case ELevel.ParametersCategories:
													level = ELevel.EpgItem;
													break;
											}
											break;
										case "row":
											// add this epg item to list
											switch (level)
											{
												// The end of a programme row stores the event on the
												// current channel and starts a fresh TextItem.
												case ELevel.EpgItem:
													level = ELevel.Channel;
													AddNewEventItem(utcNow, ch, srItem);
													srItem = new TextItem();
													break;
												// The end of a channel row keeps the channel only if
												// its number is found in ChannelList for the
												// RodinaTV virtual device; otherwise the channel and
												// its events are dropped.
												case ELevel.Channel:
													level = ELevel.Root;
													if (!string.IsNullOrEmpty(ChID))
													{
														BaseTypes.ChannelID virtualChID = new BaseTypes.ChannelID(new BaseTypes.OttID(BaseTypes.EOttIdType.ChannelNumber, ChID), Providers.Devices.VirtualDevID.g_RodinaTvDeviceID.m_ID);
														BaseTypes.Channel origChannel = ChList.ChannelList._m.FindChannel(virtualChID);
														if (origChannel != null)
														{
															// ArchiveDuration, built up from this reply's
															// archived events, is saved before
															// CopyChannelParameters and put back after it, and
															// origChannel.ArchiveRecordTime takes the same
															// value.
															TimeSpan ts = ch.ArchiveDuration;
															ch.CopyChannelParameters(origChannel);
															m_Result.Add(ch);
															ch.ArchiveDuration = ts;
															origChannel.ArchiveRecordTime = ts;
														}
													}
													ch = new ImportEpgChannel();
													ChID = "";
													break;
											}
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
				ApiManagerBase.m_Log.WriteLine("Crash in GuideCommand Xml parser");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Turns the collected fields into an EpgEvent on ch. Duration is Stop minus Start, so a
		/// missing timestamp leaves MinValue in that subtraction.
		/// </summary>
		private void AddNewEventItem(DateTime utcNow, ImportEpgChannel ch, TextItem srItem)
		{
			BaseTypes.EpgEvent ev = new BaseTypes.EpgEvent();
			{
				ev.UtcTime = srItem.Start;
				ev.Duration = srItem.Stop - srItem.Start;
				ev.IsArchive = srItem.IsArchive;

				// Widens the channel's archive to reach back to its oldest archived programme. At
				// 12:00 with 2h recorded, an archived start at 09:00 is before 10:00, so the
				// duration becomes 3h.
				if (srItem.IsArchive)
				{
					if (utcNow - ch.ArchiveDuration > srItem.Start)
					{
						ch.ArchiveDuration = utcNow - srItem.Start;
					}
				}

				// Description, genres and categories are joined with newlines, and empty parts are
				// skipped.
				string descr = srItem.Description;
				if (!string.IsNullOrEmpty(srItem.Genre))
				{
					if (!string.IsNullOrEmpty(descr))
						descr += "\n";
					descr += srItem.Genre;
				}

				if (!string.IsNullOrEmpty(srItem.Category))
				{
					if (!string.IsNullOrEmpty(descr))
						descr += "\n";
					descr += srItem.Category;
				}

				BaseTypes.EpgEventText txt = new BaseTypes.EpgEventText(srItem.Caption, descr);
				// Text is stored under the default language only.
				ev.Strings.Add(BaseTypes.LanguageID.Default().UIntValue, txt);
			}
			ch.EpgEvents.Add(ev);
		}
	}
}
