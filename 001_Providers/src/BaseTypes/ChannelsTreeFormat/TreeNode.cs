namespace BaseTypes.ChannelsTreeFormat
{
    /// <summary>
    /// One block of a saved channel tree: a folder caption (or "@root@"/"@deleted@") and the IDs
    /// of its channels in order.
    /// </summary>
    public class TreeNode
    {
        public string m_Caption;
        public ChannelID[] m_IDs;
    }
}
