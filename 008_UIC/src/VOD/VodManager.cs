using System.Collections.Generic;

namespace VOD
{
    /// <summary>
    /// The VOD sources shown together in the VOD page: their genres and sort orders, and the
    /// requests of films (from the local base when it has them).
    /// </summary>
    public class VodManager
    {
        protected List<IVodSource> _Sources;
        protected IVodSourceOwner _Owner;

        public VodManager(List<IVodSource> sources, IVodSourceOwner owner)
        {
            _Sources = sources ?? new List<IVodSource>();
            _Owner = owner;
        }

        public List<IVodSource> Sources
        {
            get { return _Sources; }
        }

        /// <summary>
        /// The genres of the sources (of the one shown when there are several).
        /// </summary>
        public List<VodGenre> GetGenresInList()
        {
            // FILL: callers UICVodLeftMenuPageModel.cs:333,374 (the genre menu). The genres of the
            // sources (VodSourceBase.IVodSource_GetGenres for the sources that have them), without
            // duplicates by caption, in the order the first source gives.
            throw new System.NotImplementedException("FILL");
        }

        public List<VodSortType> GetSortTypes()
        {
            // FILL: caller UICVodLeftMenuPageModel.cs:335 (the sort menu). The sort orders the
            // sources offer (VodSourceBase.IVodSource_GetSortTypes), without duplicates.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Asks the source of item for its newest data; true when the request went out (the
        /// answer comes through the owner).
        /// </summary>
        public bool RequesUpdateOfFilm(VodRequestParams req, VodBaseItem item)
        {
            // FILL: caller UICVodLeftMenuPageModel.cs:195 (must answer synchronously whether a
            // request started). The source of item (by its device) -> IVodSource_RequesUpdateOfFilm.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Requests the films of req: from the films stored before when they are fresh (unless
        /// forceFromServer), else from the sources; the answer comes through the owner
        /// (IVodSourceOwner_FilesReceived).
        /// </summary>
        public void ReuqestFilmsOrFromBase(VodRequestParams req, bool forceFromServer)
        {
            // FILL: callers UICVodLeftMenuPageModel.cs:214,273,361 (genre chosen, start, sort/search).
            // Answer from the cached listing of req (same path, sort and search) when present and not
            // forced, else IVodSource_ReuqestFilms on the sources; results go to
            // _Owner.IVodSourceOwner_FilesReceived.
            throw new System.NotImplementedException("FILL");
        }
    }
}
