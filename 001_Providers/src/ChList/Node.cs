using BaseTypes;

namespace ChList
{
    /// <summary>
    /// One entry of a channel tree: a channel, a folder of child nodes, a URL (playlist entry) or
    /// the root of a ChannelTree. Source is the object the node was copied from (a Channel, another
    /// Node, or null) and lets a filtered copy of a tree find its original nodes.
    /// </summary>
    public class Node
    {
        public enum EType
        {
            Channel,
            Folder,
            Url,
            Root,
            // The UI names the root of a ChannelTree also Tree or Record.
            Tree = Root,
            Record = Root,
            Empty,
            Event,
            File,
            Menu,
            Transponder,
            // Kinds the UI lists show besides channels and folders.
            DiskCategory,
            Group,
            Media,
            Track,
            KTChannel,
            WSChannel,
            // The channel list page names a folder MenuFolder, the menus (folder properties, ratio
            // for all) List.
            MenuFolder = Folder,
            List = Folder,
            // The menu rows of the channel list (history, open URL) are made as Pan and read as Menu.
            Pan = Menu
        }

        private Channel m_Channel = null;
        private object m_Source = null;
        private string m_Text;

        public string Url;
        public object MenuTag = null;
        public NodesCollection Nodes { get; set; }
        /// <summary>
        /// The collection that holds this node; set by NodesCollection.Add/Insert/AddRange.
        /// </summary>
        public NodesCollection ParentNodes { get; set; }
        public EType Type { get; protected set; }

        /// <summary>
        /// Channel node; the caption is the channel caption.
        /// </summary>
        public Node(Channel ch, object source)
        {
            m_Channel = ch;
            m_Source = source;
            Url = null;
            Type = EType.Channel;
            Nodes = new NodesCollection();
            Nodes.Parent = this;
        }

        /// <summary>
        /// URL node (playlist entry or local file).
        /// </summary>
        public Node(string text, string url, object source)
        {
            Type = EType.Url;
            m_Text = text;
            Url = url;
            m_Source = source;
            Nodes = new NodesCollection();
            Nodes.Parent = this;
        }

        /// <summary>
        /// Folder node that takes over the given collection as its children.
        /// </summary>
        public Node(string text, NodesCollection nodes, object source)
        {
            Type = EType.Folder;
            m_Text = text;
            Url = null;
            m_Source = source;
            Nodes = nodes ?? new NodesCollection();
            Nodes.Parent = this;
        }

        /// <summary>
        /// A node of a UI list (menu entry, placeholder, category...): its kind, caption and the
        /// tag the list acts on when it is clicked (MenuTag).
        /// </summary>
        public Node(string text, EType type, object menuTag)
        {
            Type = type;
            m_Text = text;
            Url = null;
            MenuTag = menuTag;
            Nodes = new NodesCollection();
            Nodes.Parent = this;
        }

        public Channel Channel => m_Channel;

        /// <summary>
        /// For a channel node the text is the channel caption itself, so renaming the node renames
        /// the channel (ChannelTree.OnRename then saves the channel).
        /// </summary>
        public string Text
        {
            get { return (Type == EType.Channel && m_Channel != null) ? m_Channel.m_Caption : m_Text; }
            set
            {
                if (Type == EType.Channel && m_Channel != null)
                    m_Channel.m_Caption = value;
                else
                    m_Text = value;
            }
        }

        public object Source => m_Source;

        /// <summary>
        /// The node (folder or tree root) whose collection holds this node, or null.
        /// </summary>
        public Node Parent => ParentNodes == null ? null : ParentNodes.Parent;

        /// <summary>
        /// Position inside ParentNodes, -1 when the node is not in a collection.
        /// </summary>
        public int Index => ParentNodes == null ? -1 : ParentNodes.IndexOf(this);

        /// <summary>
        /// True for nodes held directly by the tree root (or by no collection at all).
        /// </summary>
        public bool IsTopLevel => Parent == null || Parent.Type == EType.Root;

        /// <summary>
        /// The tree this node belongs to, found by walking up the parents; null for a detached node.
        /// </summary>
        public ChannelTree ParentChannelTree
        {
            get
            {
                Node n = this;
                while (n != null && !(n is ChannelTree))
                    n = n.Parent;
                return n as ChannelTree;
            }
        }

        /// <summary>
        /// A URL node whose address is a path on this device.
        /// </summary>
        public bool IsLocalFile => Type == EType.Url && Tools.MyUrl.IsLocalFile(Url);
    }
}
