/*
 * Holds the top-level sub-channel entries, the current entry and an M3U URL, and turns a flat,
 * level-tagged list into a tree.
 */
using System.Collections.Generic;

namespace BaseEngine
{
	public class SubChannelsUrlCollection
	{
		public List<SubChannelUrl> m_SubChannels;//one level
		public SubChannelUrl       m_Current;
		public string              m_M3uUrl;

		public SubChannelsUrlCollection()
		{
			m_Current  = null;
			m_M3uUrl   = null;
			m_SubChannels = new List<SubChannelUrl>();
		}

		bool IsMoreOneItemPressent(SubChannelUrl sub)
		{
			if (sub.m_Childs == null)
				return false;
			if (sub.m_Childs.Count == 0)
				return false;

			if (sub.m_Childs.Count > 1)
				return true;

			return IsMoreOneItemPressent(sub.m_Childs[0]);
		}

		/// <summary>
		/// True when more than one top-level entry exists, or when the single entry's chain of
		/// only-children branches somewhere below.
		/// </summary>
		public bool IsMoreOneItemPressent()
		{
			if (m_SubChannels.Count > 1)
				return true;
			if (m_SubChannels.Count == 0)
				return false;

			return IsMoreOneItemPressent(m_SubChannels[0]);
		}

		public static void MakeTree(List<SubChannelUrl> nodes)
		{
			// Each node followed by deeper-level nodes adopts that run, which is removed from
			// nodes and then built recursively; e.g. levels 0,1,1,0,1 end as two roots with two
			// and one children. Top-level m_Owner stays unset.
			for (int i = 0; i < nodes.Count - 1; i++)
			{
				int level = nodes[i].m_Level;
				if (level < nodes[i + 1].m_Level)
				{
					nodes[i].m_Childs = new List<SubChannelUrl>();

					int j = i + 1;
					while (j < nodes.Count && nodes[j].m_Level > level)
					{
						nodes[i].m_Childs.Add(nodes[j]);
						nodes[j].m_Owner = nodes[i];
						nodes.RemoveAt(j);
					}
					MakeTree(nodes[i].m_Childs);
				}
			}
		}
	}
}
