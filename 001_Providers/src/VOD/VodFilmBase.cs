namespace VOD
{
    /// <summary>
    /// An item of a VOD listing that is a film (or series): it has a caption.
    /// </summary>
    public class VodFilmBase : VodBaseItem
    {
        public string Caption = "";

        public virtual string GetCaption()
        {
            return Caption ?? "";
        }
    }
}
