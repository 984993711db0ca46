using System.Collections.Generic;

namespace VOD
{
    /// <summary>
    /// A listing request: the genre path the user went down and the order wanted.
    /// </summary>
    public class VodRequestParams
    {
        public List<IRequestPathItem> Path2 = new List<IRequestPathItem>();
        public VodGenre CurrentGenrePath = VodGenre.Empty();
        public VodSortType SortType = new VodSortType(VodSortType.Types.ByCaption);
        /// <summary>
        /// Page of the listing, from 0.
        /// </summary>
        public int Page = 0;
        /// <summary>
        /// Text searched for in the listing ("" for none).
        /// </summary>
        public string SearchLine = "";

        /// <summary>
        /// The deepest step of Path2; null at the root.
        /// </summary>
        public IRequestPathItem LastItemInPath => Path2.Count > 0 ? Path2[Path2.Count - 1] : null;
    }
}
