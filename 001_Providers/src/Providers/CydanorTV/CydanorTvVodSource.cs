/*
 * Film-library source that serves genres from a cache and forwards film and detail requests to the
 * shared API manager as queued commands. Results come back through the receiver methods, which
 * notify the owner stored by the init request. The first init request queues a genre command;
 * later ones answer at once from the cached list.
 */
using System.Collections.Generic;
using Providers.OTTBase;
using VOD;

namespace Providers.CydanorTV
{
    /// <summary>
    /// Cydanor film-library source; genres are fetched once and cached, films and details are asked
    /// for each time.
    /// </summary>
    class CydanorTvVodSource : VodSourceBase
    {
        List<VodGenre> m_Genres = new List<VodGenre>();
        VodFilmsList Films = new VodFilmsList();

        internal CydanorTvVodSource()
            : base(ApiManager.g_CydanorApi)
        { }
        public override bool IVodSource_RequestInitData(VOD.IVodSourceOwner owner, VOD.VodRequestParams req)
        {
            Owner = owner;
            // Once genres are cached, the owner is told immediately with no error. An empty cache,
            // including one left by a failed fetch, triggers a new request.
            if (m_Genres.Count > 0)
            {
                Owner.IVodSourceOwner_InitDataReceived(null);

            }
            else
            {
                Providers.CydanorTV.API.VodRequestGenresCommand cmd = new API.VodRequestGenresCommand(ApiManagerBase, GenreReceiver);
                ApiManagerBase.PushAndStepRouter(cmd);
            }
            return true;
        }

        void GenreReceiver(List<VodGenre> genres, string err, VodGenre rootGenre)
        {
            // A null genre list is replaced by an empty one, so IVodSource_GetGenres never returns
            // null and the next init request fetches again.
            m_Genres = genres;
            if (m_Genres == null)
                m_Genres = new List<VodGenre>();
            Owner.IVodSourceOwner_InitDataReceived(err);

        }

        void FilmsReceiver(VodGenre g, List<VodBaseItem> items, string err, int currentIndex)
        {
            Owner.IVodSourceOwner_FilesReceived(g, items, err, false, false);
        }

        void FilmDetailsReceiver(VodBaseItem film, string err)
        {
            Owner.IVodSourceOwner_FileDetailsReceived(film, err);
        }

        public override bool IVodSource_ReuqestFilms(VodRequestParams req)
        {
            API.VodRequestFilmsCommand cmd = new API.VodRequestFilmsCommand(ApiManagerBase, FilmsReceiver, req.CurrentGenrePath);
            ApiManagerBase.PushAndStepRouter(cmd);
            return true;
        }

        public override bool IVodSource_RequestDetails(VOD.VodBaseItem film)
        {
            // The item is cast to VodFilm, so only film items can be passed here.
            API.VodRequestFilmDetailsCommand cmd = new API.VodRequestFilmDetailsCommand(ApiManagerBase, FilmDetailsReceiver, (VodFilm)film);
            ApiManagerBase.PushAndStepRouter(cmd);
            return true;
        }

        public override List<VodSortType> IVodSource_GetSortTypes()
        {
            List<VodSortType> lst = new List<VodSortType>();
            lst.Add(new VodSortType(VodSortType.Types.ByCaption));
            lst.Add(new VodSortType(VodSortType.Types.ByIMDb));
            lst.Add(new VodSortType(VodSortType.Types.ByKinoPoisk));
            lst.Add(new VodSortType(VodSortType.Types.ByYear2));
            return lst;
        }

        public override List<VodGenre> IVodSource_GetGenres()
        {
            return m_Genres;
        }

        /// <summary>
        /// Films cannot be opened by id directly; they must be reached through the genre and film
        /// lists.
        /// </summary>
        public override bool IVodSource_IsPossibleOpenByFilmID()
        {
            return false;
        }
    }
}
