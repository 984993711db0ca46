using System.Collections.Generic;
using BaseTypes.ChannelsTreeFormat;
using NoPCL;

namespace ChList.File
{
    /// <summary>
    /// Reads and writes the tree files (*.tree) of the channel list: the tree parameters followed
    /// by the blocks of channel IDs.
    /// </summary>
    public class ChannelsReader
    {
        /// <summary>
        /// Returns false when the file is missing or unreadable; then p is null.
        /// </summary>
        public static bool LoadTree(PclFile file, out TreeParams p, List<TreeNode> nodes)
        {
            // FILL: read a tree file written by SaveTree: all TreeParams fields (m_FileName,
            // m_Caption, m_GroupType, m_SortType, m_bIsPossibleChannelsInRootInGroupMode,
            // m_ChannelNumberMode, m_bLocalNumber, m_bCompactStyle, m_bTV, m_bRadio, m_bOther,
            // m_MaxBitrate, m_MinBitrate, m_ShortProviderIDs) into a new p, then append one
            // TreeNode per block (caption + ChannelID[] parsed with ChannelID.PutFromString; an
            // empty slot stays default) to nodes, in file order. Missing or broken file: p = null,
            // return false. Caller: ChannelTree.Load:426 (then "@root@"/"@deleted@" are handled
            // there).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Writes the parameters and the blocks; an existing file is replaced.
        /// </summary>
        public static void SaveTree(PclFile file, TreeParams p, List<TreeNode> nodes)
        {
            // FILL: write p (may be null for a tree without parameters: write defaults) and the
            // blocks of nodes in order (caption, count, ChannelID.GetAsString of each ID, an empty
            // line for a null/default slot) in a text format LoadTree reads back; do nothing while
            // PEMain.st.g_bSkipAnyDataSaving. Caller: ChannelTree.Save:407.
            throw new System.NotImplementedException("FILL");
        }
    }
}
