using System.Collections.Generic;

namespace ChList
{
    /// <summary>
    /// The channel trees of the channel list, in display order.
    /// </summary>
    public class TreesCollection
    {
        public List<ChannelTree> m_TreeList = new List<ChannelTree>();

        /// <summary>
        /// Index of the tree with the given caption (bycaption) or file name, ignoring case; -1
        /// when there is none.
        /// </summary>
        public int FindByCaption(string name, bool bycaption)
        {
            if (string.IsNullOrEmpty(name))
                return -1;
            string low = name.ToLower();
            for (int i = 0; i < m_TreeList.Count; i++)
            {
                ChannelTree tree = m_TreeList[i];
                string v = bycaption ? tree.GetTreeCaption() : (tree.m_Parameters == null ? null : tree.m_Parameters.m_FileName);
                if (v != null && v.ToLower() == low)
                    return i;
            }
            return -1;
        }

        public int Count => m_TreeList.Count;
    }
}
