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
			BaseImportedChannel ch = null;
			int depth = 0;
			int channelDepth = -1;
			string err = "";
			try
			{
				JsonReader r = new JsonReader(text);
				while (r.Read())
				{
					switch (r.Token)
					{
						case JsonReader.EToken.Undefined:
							err = "Answer not recognized";
							break;
						case JsonReader.EToken.StartObject:
						case JsonReader.EToken.StartArray:
							depth++;
							if (r.Token == JsonReader.EToken.StartObject && ch == null && r.PropertyName == "data")
							{
								ch = new BaseImportedChannel();
								channelDepth = depth;
							}
							break;
						case JsonReader.EToken.EndObject:
						case JsonReader.EToken.EndArray:
							if (ch != null && depth == channelDepth)
							{
								if (!ch.ID.IsEmpty)
									res.Add(ch);
								ch = null;
							}
							depth--;
							break;
						case JsonReader.EToken.String:
						case JsonReader.EToken.NotString:
							if (ch == null)
							{
								if (CfgString.ToLower(r.PropertyName) == "error" && !string.IsNullOrEmpty(r.Value))
									err = r.Value;
								break;
							}
							if (depth != channelDepth)
								break;
							switch (CfgString.ToLower(r.PropertyName))
							{
								case "id":
									ch.ID = new OttID(EOttIdType.Ch_number, r.Value);
									break;
								case "name":
									ch.Name = r.Value;
									break;
								case "number":
									ch.ChannelNumber = MyStrings.SafeToInt(r.Value);
									break;
								case "cmd":
									ch.Url = StalkerApiManager.TMP_LINK_MARKER + r.Value;
									break;
								case "logo":
									ch.IconUrl = r.Value;
									break;
								case "tv_genre_id":
									{
										string cat;
										if (ApiManager.Categories.TryGetValue(r.Value, out cat))
											ch.Сategory = cat;
									}
									break;
								case "censored":
									ch.IsProtected = r.Value == "1";
									break;
								case "tv_archive_duration":
									{
										int h = MyStrings.SafeToInt(r.Value);
										if (h > 0)
											ch.ArchiveRecordTime = TimeSpan.FromHours(h);
									}
									break;
							}
							break;
					}
				}
			}
			catch (Exception e)
			{
				ApiManagerBase.m_Log.WriteLine("Crash in ChannelListCommand json parser " + e.ToString());
				return null;
			}
			if (!string.IsNullOrEmpty(err))
			{
				ApiManagerBase.m_Log.WriteLine("Channel list error: " + err);
				return null;
			}
			return res;
		}
	}
}
