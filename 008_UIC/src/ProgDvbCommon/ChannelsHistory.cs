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
        /// Plays the channel played before the current one; null when done, else an error text.
        /// </summary>
        public string DoLastChannel()
        {
            // FILL: caller Actions/ChannelChange.cs (LastChannel action). Take the second entry of
            // the history that is still in the channel list (the first one is the current channel),
            // find its node (Functions.FindChannelNodeByChannel), select it in the list
            // (CPC.UI.UIChList.State.Set) and play it through CPC.Engines.Main.SetCurrentChannel(new
            // SetChannelParams(node, false)); return null, or Loc.GetString of the reason when the
            // history has no earlier channel.
            throw new System.NotImplementedException("FILL");
        }
    }
}
