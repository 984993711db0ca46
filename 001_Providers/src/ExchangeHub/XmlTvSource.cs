using BaseTypes;

namespace ExchangeHub
{
    /// <summary>
    /// A global guide link (XMLTV or JTV file) set by the user; Alias names its guide source.
    /// </summary>
    public class XmlTvSource
    {
        public string Alias = "";
        public string Url = "";

        /// <summary>
        /// ID of the guide source used for the EPG relations of the channels.
        /// </summary>
        public EpgAliasFileID GetAlias()
        {
            return new EpgAliasFileID(string.IsNullOrEmpty(Alias) ? Url : Alias);
        }
    }
}
