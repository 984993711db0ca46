namespace BaseTypes
{
    /// <summary>
    /// Names the guide source an alias refers to, e.g. "RodnoeTVID" or the name of a guide file.
    /// </summary>
    public class EpgAliasFileID
    {
        internal readonly string m_ID;

        public EpgAliasFileID(string id)
        {
            m_ID = id ?? "";
        }

        /// <summary>
        /// The file name of a path or URL without folders, query and extensions:
        /// "http://host/epg/xmltv.xml.gz?x=1" gives "xmltv". Empty or null gives an empty ID.
        /// </summary>
        public static EpgAliasFileID FromFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return new EpgAliasFileID("");
            string s = fileName.Trim();
            int q = s.IndexOfAny(new char[] { '?', '#' });
            if (q >= 0)
                s = s.Substring(0, q);
            s = s.TrimEnd('/', '\\');
            int slash = s.LastIndexOfAny(new char[] { '/', '\\' });
            if (slash >= 0)
                s = s.Substring(slash + 1);
            int dot = s.IndexOf('.');
            if (dot > 0)
                s = s.Substring(0, dot);
            return new EpgAliasFileID(s.Length > 0 ? s : fileName.Trim());
        }

        public override string ToString()
        {
            return m_ID;
        }
    }
}
