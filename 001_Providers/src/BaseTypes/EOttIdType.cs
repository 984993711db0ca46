namespace BaseTypes
{
    /// <summary>
    /// What a provider's own ID names. Each provider spells the kinds its own way: a live channel
    /// is Channel/Text/Server/ChannelNumber/Ch_number, a film or stream VodStream/FilmID/Ch_id/Vod,
    /// a file or quality link VodFile/LinkID/Ch_Fileid.
    /// </summary>
    public enum EOttIdType
    {
        Undefined = 0, Unknown = Undefined,
        Channel = 1, Text = Channel, Server = Channel, ChannelNumber = Channel, Ch_number = Channel,
        ServerOrderOnly = 2,
        VodStream = 3, FilmID = VodStream, Ch_id = VodStream, Vod = VodStream,
        VodFile = 4, LinkID = VodFile, Ch_Fileid = VodFile,
    }
}
