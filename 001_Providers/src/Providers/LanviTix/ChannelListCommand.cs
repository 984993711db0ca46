/*
 * Turns the provider's JSON channel list into imported channels. MakeUrl points at the
 * channel_list endpoint on the configured API server. ParseText walks the reply token by token: it
 * opens a channel on the first property of an object and adds that channel to the list when the
 * object closes. Channels are numbered from 1 in the order their "id" values arrive. A parse
 * exception is logged and ends the walk, and the channels already closed are kept.
 */
using System;
using System.Collections.Generic;
using BaseTypes;
using ChList.Import;
using Providers.OTTBase;
using Tools;

namespace Providers.LanviTix
{
	class ChannelListCommand : ChannelListBaseCommand
	{
		internal ChannelListCommand(OTTBaseProvider ownProvider)
			: base(LanviTixApiManager._m, ownProvider, null)
		{
		}

		protected override string MakeUrl()
		{

			string url = string.Format("{0}/api/json/channel_list.json", ApiManagerBase.GetProviderType().ApiServerUrl);

			return url;
		}

		protected override List<BaseImportedChannel> ParseText(string text, ref bool isrepeat)
		{
			List<BaseImportedChannel> channelList = new List<BaseImportedChannel>();
			BaseImportedChannel curImportChannel = null;
			int curChannelNumber = 1;
			string serverUrl = ApiManagerBase.GetProviderType().ApiServerUrl;

			JsonReader r = new JsonReader(text);

			try
			{
				bool notEnd = true;
				// The first EndArray clears notEnd, so reading stops once the first array closes
				// and any later data is ignored.
				while (r.Read() && notEnd)
				{
					switch (r.Token)
					{
						case JsonReader.EToken.EndArray:
							notEnd = false;
							break;
						case JsonReader.EToken.EndObject:
							if (curImportChannel != null)
							{
								channelList.Add(curImportChannel);
							}

							curImportChannel = null;
							break;
						case JsonReader.EToken.PropertyName:
							{
								if (curImportChannel == null) curImportChannel = new BaseImportedChannel();
							}
							break;
						case JsonReader.EToken.NotString:
						case JsonReader.EToken.String:
							{
								switch (CfgString.ToLower(r.PropertyName))
								{
									case "name":
										{
											curImportChannel.Name = r.Value;
										}
										break;
									case "url":
										{
											curImportChannel.Url = string.Format("udp://@225.0.3.{0}:4001", r.Value);
										}
										break;
									case "id":
										{
											long id;
											// A non-numeric id leaves id at 0, so the channel
											// still gets a number, an icon URL and an ID of 0.
											long.TryParse(r.Value, out id);

											curImportChannel.ID = new OttID(EOttIdType.Undefined, (ulong)id);
											curImportChannel.ChannelNumber = curChannelNumber++;
											curImportChannel.Ratio = new Ratio(16, 9);
											curImportChannel.IconUrl = string.Format("{0}/img/channel_{1}.png", serverUrl, id);
										}
										break;
									case "is_video":
										{
											curImportChannel.IsTV = r.Value != "0";

										}
										break;
									case "have_archive":
										{
											// Any value other than "0" gives a 48-hour archive;
											// otherwise ArchiveRecordTime keeps its default.
											if (r.Value != "0") curImportChannel.ArchiveRecordTime = TimeSpan.FromHours(48);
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
				LanviTixApiManager._m.m_Log.WriteLine("Crash in import channel list: " + e.ToString());
			}

			LanviTixApiManager._m.m_Log.WriteLine("imported channels: " + channelList.Count);

			return channelList;
		}

	}
}
