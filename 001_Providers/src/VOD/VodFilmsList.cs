using System.Collections.Generic;

namespace VOD
{
    /// <summary>
    /// The films of one genre as far as they were loaded, with the total the source reported.
    /// </summary>
    public class VodFilmsList : List<VodBaseItem>
    {
        public VodGenre Genre;
        public int TotalCount = 0;

        public VodFilmsList()
        {
        }

        public bool IsComplete => Count >= TotalCount;
    }
}
