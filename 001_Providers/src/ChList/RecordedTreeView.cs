using System.Collections.Generic;
using ChList.Helpers;

namespace ChList
{
    /// <summary>
    /// Playlist of the recorded files found in the recording folders; subfolders of a recording
    /// folder become folders of the tree.
    /// </summary>
    public class RecordedTreeView : PlaylistTreeView
    {
        public const string REC_FILE_NAME = "recorded.list";

        public RecordedTreeView()
            : base()
        {
            m_NameForSave3 = REC_FILE_NAME;
            m_Parameters.m_FileName = REC_FILE_NAME;
        }

        public override string GetTreeCaption()
        {
            return PredefindedTreeCaptions._m.GetRecordedCaption();
        }

        public override void SetTreeCaption(string s)
        {
            PredefindedTreeCaptions._m.SetRecordedCaption(s);
        }

        protected override string SplitForNameAndFolder(string url, ref string folder)
        {
            return RecordedFilesManager._m.SplitForNameAndFolder(url, ref folder);
        }

        /// <summary>
        /// Creates the list when recorded files exist and it is missing, and refreshes it from the
        /// folders when it exists.
        /// </summary>
        public static void CreateRecordedListIfNeed()
        {
            if (ChannelList._m == null)
                return;
            List<string> files = RecordedFilesManager._m.Load2();
            RecordedTreeView tree = InfoFunctions.GetRecordedList();
            if (tree == null)
            {
                if (files.Count == 0)
                    return;
                tree = new RecordedTreeView();
                ChannelList._m.AddNewTree(tree, tree.GetTreeCaption(), false);
            }
            tree.LoadPlaylist(files.ToArray());
            tree.Save(null);
        }

        public static void CreatelistOrRefreshIfNeed()
        {
            CreateRecordedListIfNeed();
        }
    }
}
