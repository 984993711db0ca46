using BaseTypes;

namespace VOD
{
    /// <summary>
    /// One playable file of a film or of a season.
    /// </summary>
    public class VodFilmFile
    {
        public OttID ID = OttID.Empty();
        public string Caption = "";
        /// <summary>
        /// Container or quality name given by the source (e.g. "mp4", "HD").
        /// </summary>
        public string Format = "";
        /// <summary>
        /// Number the source uses for the file (episode number and the like).
        /// </summary>
        public int Tag;
    }
}
