namespace VOD
{
    /// <summary>
    /// An item of a VOD listing that opens another listing (a genre or category folder) instead
    /// of showing a film.
    /// </summary>
    public class VodFolderBase : VodBaseItem
    {
    }
}
