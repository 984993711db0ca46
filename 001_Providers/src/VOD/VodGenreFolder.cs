namespace VOD
{
    /// <summary>
    /// A sub-genre shown as a folder in a film listing.
    /// </summary>
    public class VodGenreFolder : VodFolderBase, IRequestPathItem
    {
        public VodGenre Genre;

        public VodGenreFolder(VodGenre genre)
        {
            Genre = genre;
        }

        public string IRequestPathItem_GetID()
        {
            return Genre.ID;
        }

        public string IRequestPathItem_GetCaption()
        {
            return Genre.Caption;
        }

        public bool IRequestPathItem_IsAll()
        {
            return Genre.IsAll;
        }
    }
}
