using System.Collections.Generic;

namespace VOD
{
    /// <summary>
    /// A season of a series with its episode files.
    /// </summary>
    public class VodSeason
    {
        public string Caption = "";
        public List<VodFilmFile> Files = new List<VodFilmFile>();
    }
}
