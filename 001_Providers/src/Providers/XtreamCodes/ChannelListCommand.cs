/*
 * Reads the channel list in two passes of the same command. Pass 0 fills m_Groups from the
 * categories and asks for a repeat. Pass 1 turns each stream into a BaseImportedChannel linked to
 * its group.
 */
using System;
using System.Collections.Generic;
using BaseTypes;
using ChList.Import;
using Providers.OTTBase;
using Providers.Stalker.API;
using Tools;

namespace Providers.XtreamCodes
{
	/// <summary>
	/// The live channels of the panel in two requests: get_live_categories (the groups), then
	/// get_live_streams (the channels with their category, number, logo and archive days).
	/// </summary>
	class ChannelListCommand : ChannelListBaseCommand
	{
		private int m_Step = 0;
		private Dictionary<string, BaseImportedGroup> m_Groups = new Dictionary<string, BaseImportedGroup>();

		internal ChannelListCommand(OTTBaseProvider ownProvider)
			: base(XtreamCodesApiManager._m, ownProvider)
		{
		}

		protected override string MakeUrl()
		{
			return ((XtreamCodesApiManager)ApiManagerBase).MakeApiUrl(m_Step == 0 ? "get_live_categories" : "get_live_streams");
		}

		protected override List<BaseImportedChannel> ParseText(string text, ref bool isrepeat)
		{
			DataItems j = new DataItems(text, null);
			if (!j.Recognized || (text ?? "").TrimStart().StartsWith("{"))
			{
				// An object instead of the list: the account was refused (user_info.auth 0).
				ApiManagerBase.m_Log.WriteLine("Channel list: answer not recognized");
				return null;
			}
			List<BaseImportedChannel> res = new List<BaseImportedChannel>();
			if (m_Step == 0)
			{
				foreach (Dictionary<string, string> it in j.Items)
				{
					BaseImportedGroup g = new BaseImportedGroup();
					g.ID = DataItems.GetNotNull(it, "category_id");
					g.Name = DataItems.GetNotNull(it, "category_name");
					// Categories without an ID are not kept, and for a repeated ID the last one
					// wins.
					if (g.ID != "")
						m_Groups[g.ID] = g;
				}
				m_Step++;
				isrepeat = true;
				// Returning the empty list with isrepeat set makes the next request use the
				// streams URL, since m_Step is now 1.
				return res;
			}
			foreach (Dictionary<string, string> it in j.Items)
			{
				string id = DataItems.GetNotNull(it, "stream_id");
				if (id == "")
					continue;
				BaseImportedChannel ch = new BaseImportedChannel();
				ch.ID = new OttID(EOttIdType.Channel, id);
				ch.Name = DataItems.GetNotNull(it, "name");
				ch.ChannelNumber = MyStrings.SafeToInt(DataItems.GetNotNull(it, "num"));
				ch.IconUrl = DataItems.GetNotNull(it, "stream_icon");
				// Every stream type except radio_streams counts as TV.
				ch.IsTV = DataItems.GetNotNull(it, "stream_type") != "radio_streams";
				BaseImportedGroup g;
				// A channel whose category is unknown stays without a group and category.
				if (m_Groups.TryGetValue(DataItems.GetNotNull(it, "category_id"), out g))
				{
					ch.Group = g;
					ch.Сategory = g.Name;
				}
				// Archive days are at least 1. For example, a duration of 0 still gives one day,
				// and 7 gives seven.
				if (DataItems.GetNotNull(it, "tv_archive") == "1")
					ch.ArchiveRecordTime = TimeSpan.FromDays(Math.Max(1, MyStrings.SafeToInt(DataItems.GetNotNull(it, "tv_archive_duration"))));
				res.Add(ch);
			}
			return res;
		}
	}
}
