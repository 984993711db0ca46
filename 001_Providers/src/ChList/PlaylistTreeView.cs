/*
 * Shows a playlist of URL entries that is loaded from and saved to a plain text ".list" file with
 * one URL per line. Lines are parsed the same way on load and on paste: blank lines and lines
 * starting with ';' or '#' are skipped, and a leading quoted part is unwrapped.
 * SplitForNameAndFolder lets subclasses turn each URL into a display name and an optional folder.
 * Playback navigation tracks m_CurrentPlaybackNode and wraps around the top-level nodes.
 * Channel-oriented operations of the base tree are turned off or stubbed.
 */
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using ChList.Helpers;
using NoPCL;
using ProvidersEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace ChList
{
    public class PlaylistTreeView : ChannelTree
    {
        public static string[] SUPPORTED_FILES_EXT = new string[] {
            ".flv",".ts",".mpg",".mp4",".ogg",".mpeg",".mpa",".wma",".wmv",".mp3",".ac3",".aac",".3gp",".webm"
        };

        static public string PLAY_FILE_NAME = "playlist.list";

        /// <summary>
        /// Node treated as now playing. It is reset on load, cleared when deleted, and falls back
        /// to the first node.
        /// </summary>
        private Node m_CurrentPlaybackNode = null;

        public PlaylistTreeView()
            : base()
        {
            m_Parameters = new TreeParams();
            m_Parameters.m_bCompactStyle = true;
            m_NameForSave3 = PLAY_FILE_NAME;
            m_Parameters.m_FileName = m_NameForSave3;
        }

        public override string GetTreeCaption()
        {
            return PredefindedTreeCaptions._m.GetPlaylistCaption();
        }
        public override void SetTreeCaption(string s)
        {
            PredefindedTreeCaptions._m.SetPlaylistCaption(s);
        }

        /// <summary>
        /// Any existing file is deleted first, so an empty tree leaves no file on disk. Only URL
        /// nodes are written, and the result is true in every path shown.
        /// </summary>
        public bool SavePlayList(PclFile file)
        {
            if (file.IsExists())
                file.DeleteFile();

            if (Nodes.Count == 0)
                return true;

            List<String> list = new List<String>();
            foreach (Node node in this)
            {
                if (node.Type == Node.EType.Url)
                {
                    list.Add(node.Url);
                }
            }
            file.WriteAllLinesDef(list.ToArray());

            return true;
        }

        /// <summary>
        /// Lower-cases the name, takes its extension and drops the dot. Audio extensions give
        /// AudioChannel, known video extensions give Mpg, and anything else, including a name
        /// without an extension, gives GeneralPlaylist. Example: "Song.MP3" becomes "mp3" and gives
        /// AudioChannel.
        /// </summary>
        public static EImageIndex GetImageByExt(string name)
        {
            name = name.ToLower(System.Globalization.CultureInfo.InvariantCulture);

            name = System.IO.Path.GetExtension(name);
            if (name.Length > 0)
            {
                if (name[0] == '.')
                    name = name.Substring(1);

                if ((name == "ogg") || (name == "mp3") || (name == "mp2")
                    || (name == "wma") || (name == "wav"))
                    return EImageIndex.AudioChannel;
                if ((name == "aac") || (name == "ac3")
                    || (name == "mpa"))
                    return EImageIndex.AudioChannel;
                if ((name == "mpg") || (name == "ts") || (name == "mpeg")
                    || (name == "vob"))
                    return EImageIndex.Mpg;
                if ((name == "avi") || (name == "divx") || (name == "mpg")
                    || (name == "mkv"))
                    return EImageIndex.Mpg;
                if ((name == "f4v") || (name == "flv") || (name == "wmv")
                    || (name == "mp4"))
                    return EImageIndex.Mpg;
                if ((name == "dash") || (name == "webm")
                    || (name == "3gp"))
                {
                    return EImageIndex.Mpg;
                }
            }
            return EImageIndex.GeneralPlaylist;
        }

        /// <summary>
        /// Default split: the whole URL is the name and there is no folder. Overrides may return a
        /// folder to group entries.
        /// </summary>
        protected virtual string SplitForNameAndFolder(string url, ref string folder)
        {
            folder = "";
            return url;
        }
        /// <summary>
        /// Rebuilds the tree from text lines; a null array yields an empty tree, and the method
        /// returns true. A folder node is started whenever the folder differs from the previous
        /// line's. Folders A, A, B, A therefore produce nodes A (two entries), B (one) and a second
        /// A (one).
        /// </summary>
        public bool LoadPlaylist(string[] list)
        {
            m_CurrentPlaybackNode = null;

            Nodes.Clear();

            Node folder_node = null;
            string cur_folder = "";

            if (list != null)
            {
                foreach (string str in list)
                {
                    // The ';' and '#' check reads the untrimmed first character, so an indented
                    // comment line is kept as an entry.
                    if (str.Length == 0)
                        continue;
                    char c = str[0];
                    if ((c == ';') || (c == '#'))
                        continue;

                    string s = str.Trim();
                    if (s.Length == 0)
                        continue;
                    // Text between the opening quote and the next quote is kept. Without a closing
                    // quote the line is used as is, quote included.
                    if (s[0] == '"')
                    {
                        int end = s.IndexOf('"', 1);
                        if (end > 0)
                        {
                            s = s.Substring(1, end - 1);
                        }
                    }

                    string url = s;
                    string folder = "";

                    string name = SplitForNameAndFolder(url, ref folder);
                    if (folder != cur_folder)
                    {
                        cur_folder = folder;
                        if (string.IsNullOrEmpty(cur_folder))
                        {
                            folder_node = null;
                        }
                        else
                        {
                            folder_node = new Node(cur_folder, new NodesCollection(), null);
                            Nodes.Add(folder_node);
                        }
                    }

                    if (folder_node == null)
                    {
                        Nodes.Add(new Node(name, url, null));
                    }
                    else
                    {
                        folder_node.Nodes.Add(new Node(name, url, null));
                    }
                }
            }

            IUIChannelTree ui_tree = ChannelList._m.GetUiChannelTreeIfCurrent(this);
            if (ui_tree != null)
                ui_tree.TotalRecreate();
            return true;
        }
        /// <summary>
        /// Loads only names ending in ".list", compared case-insensitively; any other name, or a
        /// missing file, returns false. The save name is updated even when loading fails.
        /// </summary>
        public override bool Load(PclFolder folder, string name, out bool old_format)
        {
            m_NameForSave3 = name;
            old_format = false;
            if (name.ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith(".list"))
            {
                if (!folder.FileExists(m_NameForSave3))
                    return false;

                var file = folder.OpenFileInfo(m_NameForSave3);
                m_Parameters.m_FileName = m_NameForSave3;
                return LoadPlaylist(file.ReadAllLines((Encoding)null));
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Writes the playlist file only for a save with no device-ID map; map-limited saves leave
        /// it untouched.
        /// </summary>
        public override void Save(SortedDictionary<uint, bool> mapDevIDListOrNull)
        {
            if (mapDevIDListOrNull == null)
            {
                SavePlayList(ChannelList._m.CurrentPath.OpenFileInfo(m_NameForSave3));
            }
        }
        /// <summary>
        /// Returns an empty string when this tree is not shown. Only top-level URL nodes that are
        /// also selected in the UI are copied, each followed by "\n\r".
        /// </summary>
        public override string CopyToText()
        {
            string text = "";
            IUIChannelTree ui_tree = ChannelList._m.GetUiChannelTreeIfCurrent(this);
            if (ui_tree == null)
                return "";

            List<Node> selected_nodes = ui_tree.GetSelectedNodes();
            foreach (Node node in Nodes)
            {
                if (selected_nodes.IndexOf(node) >= 0)
                {
                    if (node.Type == Node.EType.Url)
                    {
                        text += node.Url + "\n\r";
                    }
                }
            }
            return text;
        }
        /// <summary>
        /// Inserts at the end by default. With a reference node, it inserts at that node's
        /// top-level index, or its parent's index for a nested node, plus one when after is true.
        /// Entries without a folder go at consecutive positions in paste order: three lines pasted
        /// after index 2 land at 3, 4 and 5. Entries with a folder go into the first top-level
        /// folder whose name matches case-insensitively, or into a new folder appended at the end.
        /// The result is true when at least one entry was added.
        /// </summary>
        public override bool InsertFromText(string text, Node node, bool after)
        {
            BeforeChanges();
            IUIChannelTree ui_tree = ChannelList._m.GetUiChannelTreeIfCurrent(this);
            if (ui_tree != null)
                ui_tree.BeginUpdate();

            int pos = Nodes.Count;
            if (node != null)
            {
                pos = node.IsTopLevel ? node.Index : node.Parent.Index;
                if (after)
                    pos++;
            }

            int counter = 0;

            string[] lines = text.Split('\n');
            foreach (string str in lines)
            {
                // Splitting on '\n' and trimming each line also removes the '\r' of CRLF text.
                string s = str.Trim();
                if (s.Length == 0)
                    continue;

                char c = s[0];
                if (c == ';' || c == '#')
                    continue;

                // Lines that parse as channel IDs are skipped, since this tree holds URLs only.
                if (ChannelID.IsChannelID(s))
                    continue;

                if (s[0] == '"')
                {
                    int end = s.IndexOf('"', 1);
                    if (end > 0)
                    {
                        s = s.Substring(1, end - 1);
                    }
                }

                string url = s;
                string folder = "";

                string name = SplitForNameAndFolder(url, ref folder);

                if (!string.IsNullOrEmpty(folder))
                {
                    NodesCollection list = null;
                    foreach (Node node1 in Nodes)
                    {
                        if (node1.Type == Node.EType.Folder)
                        {
                            if (node1.Text.ToLower() == folder.ToLower())
                            {
                                list = node1.Nodes;
                                break;
                            }
                        }
                    }

                    if (list == null)
                    {
                        list = new NodesCollection();
                        Nodes.Add(new Node(folder, list, null));
                    }
                    list.Add(new Node(name, url, null));
                }
                else
                {
                    Nodes.Insert(pos++, new Node(name, url, null));
                }
                counter++;
            }
            if (ui_tree != null)
                ui_tree.EndUpdate();
            AfterChanges(counter > 0);
            return counter > 0;
        }

        /// <summary>
        /// Records the node selected in the UI as the playing one, or null when this tree is not
        /// shown.
        /// </summary>
        public void AfterPlaybackBegin()
        {
            IUIChannelTree ui_tree = ChannelList._m.GetUiChannelTreeIfCurrent(this);
            m_CurrentPlaybackNode = ui_tree == null ? null : ui_tree.GetSelectedNode();
        }
        /// <summary>
        /// Returns null when the tree is not shown or is empty, and the current node when shift is
        /// 0. Otherwise the index wraps in both directions across the top-level nodes. With 5
        /// nodes, index 1 and shift -3 give -2, which becomes 3; index 4 and shift 6 give 10 % 5 =
        /// 0. With is_set_current, the target is selected and the UI selection becomes the new
        /// current node.
        /// </summary>
        public Node GetNextPlaybackNode(int shift, bool is_set_current)
        {
            IUIChannelTree ui_tree = ChannelList._m.GetUiChannelTreeIfCurrent(this);
            if (ui_tree == null)
                return null;

            if (Nodes.Count == 0)
                return null;
            if (m_CurrentPlaybackNode == null)
                m_CurrentPlaybackNode = Nodes[0];

            if (shift == 0)
                return m_CurrentPlaybackNode;

            int next_index = m_CurrentPlaybackNode.Index + shift;
            while (next_index < 0)
            {
                next_index += Nodes.Count;
            }
            next_index %= Nodes.Count;

            if (is_set_current)
            {
                ui_tree.SelectNode(Nodes[next_index]);
                m_CurrentPlaybackNode = ui_tree.GetSelectedNode();
            }

            return Nodes[next_index];
        }

        /// <summary>
        /// If the playing node is in the UI selection, it is forgotten before the base deletion.
        /// Afterwards the first remaining node is selected and becomes current.
        /// </summary>
        public override void DeleteSelectedOrList(List<Node> SelectedNodes)
        {
            IUIChannelTree ui_tree = ChannelList._m.GetUiChannelTreeIfCurrent(this);
            if (ui_tree != null)
            {
                if (m_CurrentPlaybackNode != null)
                {
                    List<Node> selected_nodes = ui_tree.GetSelectedNodes();
                    if (selected_nodes.IndexOf(m_CurrentPlaybackNode) >= 0)
                    {
                        m_CurrentPlaybackNode = null;
                    }
                }
            }

            base.DeleteSelectedOrList(SelectedNodes);

            if (ui_tree != null)
            {
                if (m_CurrentPlaybackNode == null && Nodes.Count > 0)
                {
                    ui_tree.SelectNode(Nodes[0]);
                    m_CurrentPlaybackNode = ui_tree.GetSelectedNode();
                }
            }
        }

        /// <summary>
        /// This tree is never rebuilt from the channel base, and channel undelete or lost-channel
        /// cleanup does nothing here.
        /// </summary>
        public override bool RecreateDynamicTreeWithoutSave(List<Channel> allChannelsInBase)
        {
            return false;
        }
        public override void UndeleteChannels(List<Channel> channels)
        {
            return;
        }
        internal override void DeleteLostChannels(List<Channel> deleted_list)
        {
            return;
        }

        /// <summary>
        /// For a local file, the file is moved on disk within its directory and the URL is updated.
        /// For example, "dir/a.mp4" renamed to "b.mp4" becomes "dir" plus the separator plus
        /// "b.mp4". Any exception returns false and leaves Text unchanged; folders and remote URLs
        /// only change Text.
        /// </summary>
        public override bool OnRename(Node n, string newName)
        {
            try
            {
                switch (n.Type)
                {
                    case Node.EType.Folder: break;
                    case Node.EType.Url:
                        if (n.IsLocalFile)
                        {
                            string new_name = System.IO.Path.GetDirectoryName(n.Url) + NoPCL.API.DirectorySeparatorChar + newName;
                            System.IO.File.Move(n.Url, new_name);
                            n.Url = new_name;
                        }
                        break;

                }
            }
            catch { return false; }
            n.Text = newName;
            return true;
        }
        /// <summary>
        /// Nothing is allowed with no node and no selection. The node type decides Open and Rename,
        /// local files also allow opening in another app, and Delete is offered whenever isMask is
        /// false.
        /// </summary>
        public override EListCaps GetCaps(Node n, bool isMask, int selectedNodesCount)
        {
            if ((n == null) && (selectedNodesCount == 0))
                return EListCaps.None;

            EListCaps ecr = EListCaps.None;

            if (n != null)
            {
                switch (n.Type)
                {
                    case Node.EType.Channel: ecr |= EListCaps.Open | EListCaps.Rename; break;
                    case Node.EType.Folder: ecr |= EListCaps.Open; break;
                    case Node.EType.Url: ecr |= EListCaps.Open | EListCaps.Rename; break;
                }
                if (n.IsLocalFile)
                    ecr |= EListCaps.OpenFileByOtherApp;
            }
            if (!isMask)
            {
                ecr |= EListCaps.Delete;
            }
            return ecr;
        }

        /// <summary>
        /// A non-empty name replaces the given lines with that file's contents and is also used as
        /// the caption if a new tree is created. The existing playlist tree is reused when one
        /// exists, otherwise a new one is added with the flag that FavoritesTreeView passes as
        /// false so its list is not selected. The list is then reloaded, the channel list is saved,
        /// and true is returned.
        /// </summary>
        public static bool CreatePlaylist(string name, string[] list)
        {
            if (!string.IsNullOrEmpty(name))
            {
                list = System.IO.File.ReadAllLines(name);
            }

            PlaylistTreeView playlist_tree = InfoFunctions.GetPlayList();

            if (playlist_tree == null)
            {
                playlist_tree = new PlaylistTreeView();
                ChannelList._m.AddNewTree(playlist_tree, name, true);
            }
            playlist_tree.LoadPlaylist(list);

            SaveParameters save_parameters = new SaveParameters();
            ChannelList._m.Save(save_parameters);
            return true;
        }
    }
}
