namespace VOD
{
    /// <summary>
    /// A genre (category) of a video-on-demand source. Empty() stands for "no genre", IsAll for
    /// the genre listing everything.
    /// </summary>
    public class VodGenre
    {
        public const string ALL_ID = "*";

        public string ID = "";
        public string Caption = "";
        /// <summary>
        /// Name the source uses for the genre in requests, when it differs from the ID.
        /// </summary>
        public string Alias = "";

        public VodGenre(string id, string caption)
        {
            ID = id ?? "";
            Caption = caption ?? "";
        }

        public static VodGenre Empty()
        {
            return new VodGenre("", "");
        }

        public static VodGenre All(string caption = "")
        {
            return new VodGenre(ALL_ID, caption);
        }

        public bool IsEmpty => string.IsNullOrEmpty(ID);

        public bool IsAll => ID == ALL_ID;

        public bool IsSame(VodGenre g)
        {
            return g != null && g.ID == ID;
        }
    }
}
