using System.Collections.Generic;

namespace ChList
{
    /// <summary>
    /// Finds the generated trees (favourites, most popular, playlist, recorded) in the list of
    /// trees of ChannelList._m.
    /// </summary>
    public class InfoFunctions
    {
        private static List<ChannelTree> GetTrees()
        {
            return ChannelList._m == null ? new List<ChannelTree>() : ChannelList._m.GetTreesList();
        }

        public static List<FavoritesTreeView> GetFavoritesTreeView()
        {
            List<FavoritesTreeView> list = new List<FavoritesTreeView>();
            foreach (ChannelTree tree in GetTrees())
            {
                if (tree is FavoritesTreeView)
                    list.Add((FavoritesTreeView)tree);
            }
            return list;
        }

        public static MostPoularTreeView GetMostPopularList()
        {
            foreach (ChannelTree tree in GetTrees())
            {
                if (tree is MostPoularTreeView)
                    return (MostPoularTreeView)tree;
            }
            return null;
        }

        /// <summary>
        /// The user playlist; the recorded-files list is a playlist too but is not returned here.
        /// </summary>
        public static PlaylistTreeView GetPlayList()
        {
            foreach (ChannelTree tree in GetTrees())
            {
                if (tree is PlaylistTreeView && !(tree is RecordedTreeView))
                    return (PlaylistTreeView)tree;
            }
            return null;
        }

        public static RecordedTreeView GetRecordedList()
        {
            foreach (ChannelTree tree in GetTrees())
            {
                if (tree is RecordedTreeView)
                    return (RecordedTreeView)tree;
            }
            return null;
        }
    }
}
