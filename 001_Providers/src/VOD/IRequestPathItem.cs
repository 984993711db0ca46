namespace VOD
{
    /// <summary>
    /// A step of the path the user went down in a listing (genre, sub-genre).
    /// </summary>
    public interface IRequestPathItem
    {
        string IRequestPathItem_GetID();
        bool IRequestPathItem_IsAll();
        /// <summary>
        /// The name of the step as the path line shows it.
        /// </summary>
        string IRequestPathItem_GetCaption();
    }
}
