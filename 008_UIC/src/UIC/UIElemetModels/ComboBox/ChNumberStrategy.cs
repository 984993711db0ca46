/*
 * Combo box for the channel-numbering strategy, with three fixed choices captioned by the local
 * GetCaption helper. The displayed value is read from the shared ChListOptions instance. OnOK
 * turns the selected caption back into a strategy and applies it through
 * SetChNumberStrategyAndUpdateLists.
 */
using System.Collections.Generic;
using CPC;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.ComboBox
{
	internal class ChNumberStrategy : BaseModel
	{
		private ChList.ChListOptions.EChNumberStrategy[] _Modes = new ChList.ChListOptions.EChNumberStrategy[] { ChList.ChListOptions.EChNumberStrategy.None, ChList.ChListOptions.EChNumberStrategy.FromSource, ChList.ChListOptions.EChNumberStrategy.AllChannels };

		public ChNumberStrategy(LeftMenuPageModelContext context) : base(context)
		{
			CreateView(context);
		}

		protected override string GetValue()
		{
			return GetCaption(ChList.ChListOptions._m.m_ChNumberStrategy);
		}

		protected override string GetValueName()
		{
			return "ChannelList_ChNumbers";
		}

		protected override string GetCaption()
		{
			return CPC.Loc.GetString("Channel_numbers_options");
		}

		public override void OnOK()
		{
			string s = GetValueFromUI();
            foreach (var m in _Modes)
            {
            	if (s == GetCaption(m))
            	{
					ChList.ChListOptions._m.SetChNumberStrategyAndUpdateLists(m);
            		break;
            	}
            }
		}

		public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
		{
			foreach (var m in _Modes)
			{
				string c = GetCaption(m);
				// current receives list.Count before the add, which is the index the matching
				// caption is about to take. For example, a match on FromSource in an empty list
				// gives 1.
				if (c == currentValue)
					current = list.Count;
				list.Add(c);
			}
		}

		private static string GetCaption(ChList.ChListOptions.EChNumberStrategy v)
		{
			switch (v)
			{
				case ChList.ChListOptions.EChNumberStrategy.None:
					return CPC.Loc.GetString("None");
				case ChList.ChListOptions.EChNumberStrategy.FromSource:
					return CPC.Loc.GetString("Channel_numbers_From source");
				case ChList.ChListOptions.EChNumberStrategy.AllChannels:
					return CPC.Loc.GetString("Channel_numbers_All channels");
				// Any strategy outside the three handled here gets an empty caption, so it matches
				// no popup entry.
				default:
					return "";
			}
		}
	}
}
