/*
 * Provides a node list that records itself as each added node's ParentNodes, plus a depth-first
 * search by Source. CDeletedChannels keeps deleted channel IDs sorted with ChannelID.CompareIDes,
 * which lets IsDeleted and the undelete methods use binary search.
 */
using BaseTypes;
using System.Collections.Generic;

namespace ChList
{
    public class NodesCollection : List<Node>
    {
        public Node Parent = null;

        /// <summary>
        /// The Add, Insert and AddRange overloads hide List methods instead of overriding them, so
        /// calls made through a List&lt;Node&gt; reference skip setting ParentNodes.
        /// </summary>
        public new void Add(Node item)
        {
            item.ParentNodes = this;
            base.Add(item);
        }
        public new void Insert(int index, Node item)
        {
            item.ParentNodes = this;
            base.Insert(index, item);
        }
        public new void AddRange(IEnumerable<Node> list)
        {
            foreach (Node node in list)
            {
                node.ParentNodes = this;
            }
            base.AddRange(list);
        }
        /// <summary>
        /// Searches depth-first by reference equality on Source. Each node is tested before its
        /// folder's children, and the first match is returned.
        /// </summary>
        public Node FindChannelBySource(object obj)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Source == obj)
                    return this[i];
                if (this[i].Type == Node.EType.Folder)
                {
                    Node n = this[i].Nodes.FindChannelBySource(obj);
                    if (n != null)
                        return n;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Every lookup uses BinarySearch with this comparer, so the list must stay sorted by
    /// CompareIDes.
    /// </summary>
    class CDeletedChannels : IComparer<ChannelID>
    {
        List<ChannelID> m_DeletedChannels = new List<ChannelID>();

        private void Sort()
        {
            m_DeletedChannels.Sort(this);
        }
        /// <summary>
        /// Copies the other instance's IDs through ToArray, which keeps that instance's sorted
        /// order.
        /// </summary>
        public void Assign(CDeletedChannels sr)
        {
            m_DeletedChannels.Clear();
            m_DeletedChannels.AddRange(sr.ToArray());
        }

        public int Compare(ChannelID ch1, ChannelID ch2)
        {
            return ch1.CompareIDes(ch2);
        }
        public bool IsDeleted(ChannelID id)
        {
            return m_DeletedChannels.BinarySearch(id, this) >= 0;
        }

        /// <summary>
        /// Returns whether the ID was present; only one matching entry is removed.
        /// </summary>
        public bool UndeleteChannel(Channel ch)
        {
            int i = m_DeletedChannels.BinarySearch(ch.m_ID, this);
            if (i >= 0)
            {
                m_DeletedChannels.RemoveAt(i);
            }
            return i >= 0;
        }
        /// <summary>
        /// Returns true if at least one selected channel node was undeleted; non-channel nodes are
        /// ignored.
        /// </summary>
        public bool Undelete(List<Node> selected_list)
        {
            bool any = false;
            foreach (Node n in selected_list)
            {
                if (n.Type == Node.EType.Channel)
                {
                    any |= UndeleteChannel(n.Channel);
                }
            }
            return any;
        }
        public bool Undelete(List<Channel> selected_list)
        {
            bool any = false;
            foreach (Channel ch in selected_list)
            {
                any |= UndeleteChannel(ch);
            }
            return any;
        }

        /// <summary>
        /// New IDs are inserted at their sorted position, so searches for later IDs in the same
        /// call still see an ordered list.
        /// A duplicate ID within one call is added only once.
        /// </summary>
        public void Delete(List<ChannelID> id_list)
        {
            bool any = false;
            foreach (ChannelID id in id_list)
            {
                int i = m_DeletedChannels.BinarySearch(id, this);
                if (i < 0)
                {
                    m_DeletedChannels.Insert(~i, id);
                    any = true;
                }
            }
            if (any)
            {
                Sort();
            }
        }

        public ChannelID[] ToArray()
        {
            return m_DeletedChannels.ToArray();
        }
        /// <summary>
        /// Input order is unknown, so the list is sorted before any binary search relies on it.
        /// </summary>
        public void FromArray(ChannelID[] id_list)
        {
            m_DeletedChannels.Clear();
            m_DeletedChannels.AddRange(id_list);
            Sort();
        }
    }
}
