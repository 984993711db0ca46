/*
 * Converts a channel tree to a line-based text file and back. SaveTree writes a [Tree] section of
 * key=value parameters, then one [Block] per tree node with its caption, its ID count and one line
 * per ID slot. LoadTree reads the same layout and tolerates blank lines, unknown keys and blocks
 * cut short. ToInt, OneLine and ScanPointFromString keep both directions agreeing on number
 * formats and single-line values. Failures go to ChannelList.g_Log instead of being thrown.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using NoPCL;

namespace ChList.File
{
    /// <summary>
    /// Reads and writes the tree files (*.tree) of the channel list: the tree parameters followed
    /// by the blocks of channel IDs. The file is plain UTF-8 text:
    /// <code>
    /// [Tree]
    /// Caption=My list
    /// GroupType=4
    /// ...
    /// ScanPoint=80050001,5,0,0
    /// [Block]
    /// Caption=@root@
    /// Count=2
    /// 80050001-0123456789ABCDEF-ABCD
    /// (an empty line for a slot without a channel)
    /// </code>
    /// </summary>
    public class ChannelsReader
    {
        /// <summary>
        /// Section lines are compared after Trim when reading, so spaces around the markers are
        /// allowed.
        /// </summary>
        const string TREE_SECTION = "[Tree]";
        const string BLOCK_SECTION = "[Block]";

        /// <summary>
        /// Parses with the invariant culture; anything that is unparsable, empty or outside the int
        /// range reads as 0, so a damaged value falls back to the zero enum value or false instead
        /// of failing the load.
        /// </summary>
        static int ToInt(string s)
        {
            int v;
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        /// <summary>
        /// Replaces CR and LF with spaces so a value stays on its own key line, e.g. a caption
        /// "A\nB" is written as "A B"; null is written as an empty value.
        /// </summary>
        static string OneLine(string s)
        {
            return s == null ? "" : s.Replace('\r', ' ').Replace('\n', ' ');
        }

        /// <summary>
        /// Scan point as "device,tuner,position,lnb" (device in hex); null for a broken value.
        /// </summary>
        static ShortProviderID ScanPointFromString(string s)
        {
            // Example: "80050001,5,0,0" gives device 0x80050001, tuner type 5, position 0 and LNB
            // 0. Fewer than four fields or a device that is not hex gives null; the other three
            // fields fall back to 0 through ToInt, and any extra fields are ignored.
            string[] v = s.Split(',');
            uint dev;
            if (v.Length < 4 || !uint.TryParse(v[0].Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out dev))
                return null;
            ShortProviderID spid = new ShortProviderID();
            spid.m_DeviceID = new DeviceID(dev);
            spid.m_TunerType = (ETunerTypes)ToInt(v[1].Trim());
            spid.m_Position = (ushort)ToInt(v[2].Trim());
            spid.m_Lnb = (byte)ToInt(v[3].Trim());
            return spid;
        }

        /// <summary>
        /// Returns false when the file is missing or unreadable; then p is null. The file name in
        /// p is the name of the file read.
        /// </summary>
        public static bool LoadTree(PclFile file, out TreeParams p, List<TreeNode> nodes)
        {
            // p stays null on every false return, and nodes is only appended to on success.
            p = null;
            string[] lines;
            try
            {
                if (file == null || !file.IsExists())
                    return false;
                lines = file.ReadAllLines(null);
            }
            catch (System.Exception e)
            {
                if (ChannelList.g_Log != null)
                    ChannelList.g_Log.WriteLine("Tree file " + file + " is not read: " + e.Message);
                return false;
            }
            int i = 0;
            // Leading blank lines are skipped; the first non-blank line must be exactly [Tree], or
            // the file is rejected.
            while (i < lines.Length && lines[i].Trim().Length == 0)
                i++;
            if (i >= lines.Length || lines[i].Trim() != TREE_SECTION)
                return false;
            i++;

            TreeParams tp = new TreeParams();
            List<ShortProviderID> scanPoints = new List<ShortProviderID>();
            List<TreeNode> blocks = new List<TreeNode>();
            for (; i < lines.Length && lines[i].Trim() != BLOCK_SECTION; i++)
            {
                string line = lines[i];
                // Splits at the first '=', so a caption may itself contain '='. Lines with no '='
                // or with an empty key are skipped, and unknown keys fall through the switch.
                int pos = line.IndexOf('=');
                if (pos <= 0)
                    continue;
                string key = line.Substring(0, pos).Trim();
                // The value is not trimmed, so a caption keeps its leading and trailing spaces as
                // written.
                string value = line.Substring(pos + 1);
                switch (key)
                {
                    case "FileName": tp.m_FileName = value; break;
                    case "Caption": tp.m_Caption = value; break;
                    case "GroupType": tp.m_GroupType = (EGroupType)ToInt(value); break;
                    case "SortType": tp.m_SortType = (ESortType)ToInt(value); break;
                    case "ChannelsInRoot": tp.m_bIsPossibleChannelsInRootInGroupMode = ToInt(value) != 0; break;
                    case "ChannelNumberMode": tp.m_ChannelNumberMode = (EChannelNumberMode)ToInt(value); break;
                    case "LocalNumber": tp.m_bLocalNumber = ToInt(value) != 0; break;
                    case "CompactStyle": tp.m_bCompactStyle = ToInt(value) != 0; break;
                    case "TV": tp.m_bTV = ToInt(value) != 0; break;
                    case "Radio": tp.m_bRadio = ToInt(value) != 0; break;
                    case "Other": tp.m_bOther = ToInt(value) != 0; break;
                    case "MaxBitrate": tp.m_MaxBitrate = ToInt(value); break;
                    case "MinBitrate": tp.m_MinBitrate = ToInt(value); break;
                    // Each ScanPoint line adds one entry in file order; a malformed one is dropped
                    // rather than failing the load.
                    case "ScanPoint":
                        {
                            ShortProviderID spid = ScanPointFromString(value);
                            if (spid != null)
                                scanPoints.Add(spid);
                            break;
                        }
                }
            }
            // When there are no valid scan points the array stays null, not empty; SaveTree writes
            // no ScanPoint lines for null.
            tp.m_ShortProviderIDs = scanPoints.Count == 0 ? null : scanPoints.ToArray();
            tp.m_FileName = file.GetShortFileName2();

            // Blocks: caption, count, then count lines of IDs. A block cut short by the end of
            // the file keeps the IDs it has.
            while (i < lines.Length)
            {
                // Lines between blocks, including any past a block's declared count, are skipped
                // until the next [Block].
                if (lines[i].Trim() != BLOCK_SECTION)
                {
                    i++;
                    continue;
                }
                i++;
                TreeNode tn = new TreeNode();
                tn.m_Caption = "";
                int count = 0;
                // Header loop: Caption= and Count= must start at the beginning of the line. The
                // last Caption= wins, and Count= ends the header. A new [Block] before any Count=
                // leaves this block with no IDs and is handled by the outer loop.
                while (i < lines.Length)
                {
                    string line = lines[i];
                    if (line.StartsWith("Caption="))
                        tn.m_Caption = line.Substring("Caption=".Length);
                    else if (line.StartsWith("Count="))
                    {
                        // A negative or unparsable count leaves the ID loop below with nothing to
                        // read.
                        count = ToInt(line.Substring("Count=".Length));
                        i++;
                        break;
                    }
                    else if (line.Trim() == BLOCK_SECTION)
                        break;
                    i++;
                }
                List<ChannelID> ids = new List<ChannelID>();
                // Example: Count=3 followed by an ID line, an empty line and [Block] gives two
                // IDs, and the [Block] line is left for the outer loop. Empty lines are parsed as
                // IDs too, so slot positions are kept.
                for (int j = 0; j < count && i < lines.Length; j++, i++)
                {
                    if (lines[i].Trim() == BLOCK_SECTION)
                        break;
                    ChannelID id = new ChannelID();
                    id.PutFromString(lines[i]);
                    ids.Add(id);
                }
                tn.m_IDs = ids.ToArray();
                blocks.Add(tn);
            }
            p = tp;
            // Blocks are appended to whatever the caller's list already holds.
            nodes.AddRange(blocks);
            return true;
        }

        /// <summary>
        /// Writes the parameters and the blocks; an existing file is replaced. The file is written
        /// through a temporary file, so an interrupted write leaves the old one.
        /// </summary>
        public static void SaveTree(PclFile file, TreeParams p, List<TreeNode> nodes)
        {
            // With the global skip flag set nothing is written, not even the temporary file.
            if (PEMain.st.g_bSkipAnyDataSaving)
                return;
            if (p == null)
                p = new TreeParams();
            List<string> lines = new List<string>();
            lines.Add(TREE_SECTION);
            lines.Add("FileName=" + OneLine(p.m_FileName));
            lines.Add("Caption=" + OneLine(p.m_Caption));
            lines.Add("GroupType=" + ((int)p.m_GroupType).ToString(CultureInfo.InvariantCulture));
            lines.Add("SortType=" + ((int)p.m_SortType).ToString(CultureInfo.InvariantCulture));
            lines.Add("ChannelsInRoot=" + (p.m_bIsPossibleChannelsInRootInGroupMode ? "1" : "0"));
            lines.Add("ChannelNumberMode=" + ((int)p.m_ChannelNumberMode).ToString(CultureInfo.InvariantCulture));
            lines.Add("LocalNumber=" + (p.m_bLocalNumber ? "1" : "0"));
            lines.Add("CompactStyle=" + (p.m_bCompactStyle ? "1" : "0"));
            lines.Add("TV=" + (p.m_bTV ? "1" : "0"));
            lines.Add("Radio=" + (p.m_bRadio ? "1" : "0"));
            lines.Add("Other=" + (p.m_bOther ? "1" : "0"));
            lines.Add("MaxBitrate=" + p.m_MaxBitrate.ToString(CultureInfo.InvariantCulture));
            lines.Add("MinBitrate=" + p.m_MinBitrate.ToString(CultureInfo.InvariantCulture));
            if (p.m_ShortProviderIDs != null)
            {
                foreach (ShortProviderID spid in p.m_ShortProviderIDs)
                {
                    if (spid == null)
                        continue;
                    // The device is written as eight hex digits, the form ScanPointFromString
                    // parses back. Device 0x80050001, tuner type 5, position 0 and LNB 0 give
                    // ScanPoint=80050001,5,0,0.
                    lines.Add(string.Format(CultureInfo.InvariantCulture, "ScanPoint={0:X8},{1},{2},{3}",
                        spid.m_DeviceID.All, (int)spid.m_TunerType, spid.m_Position, spid.m_Lnb));
                }
            }
            if (nodes != null)
            {
                foreach (TreeNode tn in nodes)
                {
                    // A node with null m_IDs is written as Count=0 with no ID lines.
                    int count = tn.m_IDs == null ? 0 : tn.m_IDs.Length;
                    lines.Add(BLOCK_SECTION);
                    lines.Add("Caption=" + OneLine(tn.m_Caption));
                    lines.Add("Count=" + count.ToString(CultureInfo.InvariantCulture));
                    for (int j = 0; j < count; j++)
                    {
                        // Each slot writes exactly one line, so the number of lines after Count=
                        // matches the count the reader expects.
                        ChannelID id = tn.m_IDs[j];
                        // An empty slot (a node that is not a channel) is an empty line.
                        lines.Add(id.m_DevID.All == 0 && id.m_TransponderID == 0 && id.m_SID == 0 ? "" : id.GetAsString());
                    }
                }
            }
            try
            {
                // The temporary file is the target's full name plus ".tmp", and MoveTo replaces
                // the target only after the whole text has been written.
                PclFile tmp = API.Owner.File_FromUri(file.GetLongFileName() + ".tmp");
                tmp.WriteAllLinesDef(lines.ToArray());
                tmp.MoveTo(file);
            }
            catch (System.Exception e)
            {
                // Write failures are only logged; the caller gets no sign that the save failed.
                if (ChannelList.g_Log != null)
                    ChannelList.g_Log.WriteLine("Tree file " + file + " is not written: " + e.Message);
            }
        }
    }
}
