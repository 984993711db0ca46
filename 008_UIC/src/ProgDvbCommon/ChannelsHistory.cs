using System.Collections.Generic;
using BaseTypes;

namespace ProgDvbCommon
{
    /// <summary>
    /// The channels played last, newest first (the history list and the last channel action).
    /// </summary>
    public class ChannelsHistory
    {
        public static ChannelsHistory _m = new ChannelsHistory();

        public const int MAX_SIZE = 50;

        class Entry
        {
            public ChannelID ID;
            /// <summary>
            /// The list (tree) it was played from, as ChannelList.GetListID gives it.
            /// </summary>
            public string ListID;
        }

        readonly List<Entry> _List = new List<Entry>();

        /// <summary>
        /// A channel started playing (from the list listID, see ChList.ChannelList.GetListID): it
        /// moves to the top.
        /// </summary>
        public void Add(Channel ch, string listID)
        {
            if (ch == null)
                return;
            lock (_List)
            {
                int i = _List.FindIndex(e => e.ID.CompareIDes(ch.m_ID) == 0);
                if (i >= 0)
                    _List.RemoveAt(i);
                _List.Insert(0, new Entry { ID = ch.m_ID, ListID = listID ?? "" });
                if (_List.Count > MAX_SIZE)
                    _List.RemoveRange(MAX_SIZE, _List.Count - MAX_SIZE);
            }
        }

        public int GetHistorySize()
        {
            lock (_List)
            {
                return _List.Count;
            }
        }

        public void Clear()
        {
            lock (_List)
            {
                _List.Clear();
            }
        }

        /// <summary>
        /// The channels of the history that are still in the channel list, newest first; for each
        /// the ID of the list it was played from is added to listId (same index).
        /// </summary>
        public List<Channel> GetHistoryChannelList(List<string> listId)
        {
            List<Channel> res = new List<Channel>();
            List<Entry> entries;
            lock (_List)
            {
                entries = new List<Entry>(_List);
            }
            if (ChList.ChannelList._m == null)
                return res;
            foreach (Entry e in entries)
            {
                Channel ch = ChList.ChannelList._m.FindChannel(e.ID);
                if (ch == null)
                    continue;
                res.Add(ch);
                if (listId != null)
                    listId.Add(e.ListID);
            }
            return res;
        }

        /// <summary>
        /// Plays the channel played before the current one. The text tells what was done for the
        /// log; it has a '!' when nothing could be played.
        /// </summary>
        public string DoLastChannel()
        {
            List<string> listIDs = new List<string>();
            List<Channel> list = GetHistoryChannelList(listIDs);
            Channel cur = CPC.Engines.Main.GetCurrentChannel();
            for (int i = 0; i < list.Count; i++)
            {
                if (cur != null && list[i].m_ID.CompareIDes(cur.m_ID) == 0)
                    continue;
                ChList.Node node = null;
                if (ChList.ChannelList._m != null)
                {
                    ChList.ChannelTree tree = ChList.ChannelList._m.FindTreeForListID(listIDs[i]);
                    if (tree != null)
                        node = tree.FindChannel(list[i]);
                }
                if (node == null)
                    node = Functions.FindChannelNodeByChannel(list[i]);
                CPC.Engines.SetChannelParams p;
                if (node != null)
                {
                    CPC.UI.UIChList.State.Set(node, false);
                    p = new CPC.Engines.SetChannelParams(node, false);
                }
                else
                    p = new CPC.Engines.SetChannelParams(list[i], false);
                CPC.Engines.Main.SetCurrentChannel(p);
                return "Set " + list[i].m_Caption;
            }
            return "Error! No earlier channel in the history";
        }
    }
}
