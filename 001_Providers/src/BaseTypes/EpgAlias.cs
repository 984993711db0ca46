namespace BaseTypes
{
    /// <summary>
    /// How a channel is called in a guide source: the source, the channel's name and its ID there.
    /// </summary>
    public class EpgAlias
    {
        readonly EpgAliasFileID m_FileID;
        readonly string m_Name;
        readonly string m_ID;

        public EpgAlias(EpgAliasFileID fileID, string name, string id)
        {
            m_FileID = fileID ?? new EpgAliasFileID("");
            m_Name = name ?? "";
            m_ID = id ?? "";
        }

        /// <summary>
        /// "source|id|name"; the name comes last, so it may itself hold '|'.
        /// </summary>
        public string PackToString()
        {
            return m_FileID.m_ID + "|" + m_ID + "|" + m_Name;
        }
    }
}
