namespace ChList.Import
{
    /// <summary>
    /// A channel group (category) as read from provider data; BaseImportedChannel.Group points to
    /// it and its Name becomes the channel's network name.
    /// </summary>
    public class BaseImportedGroup
    {
        public string ID = "";
        public string Name = "";
        public string Color = "";
        public string Logo = "";
    }
}
