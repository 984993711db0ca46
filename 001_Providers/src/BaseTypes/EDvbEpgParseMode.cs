namespace BaseTypes
{
    /// <summary>
    /// How the engine parses the DVB guide tables of a source; the engine takes the number ("epg").
    /// </summary>
    public enum EDvbEpgParseMode
    {
    }
}
