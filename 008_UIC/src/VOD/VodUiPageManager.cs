using System;
using System.Collections.Generic;
using BaseTypes;
using Providers;
using Providers.OTTBase;

namespace VOD
{
    /// <summary>
    /// Drives the VOD page: the path the user went down (genres, search, sort), the requests to
    /// the sources and what the page shows when their answers come (through IVodUI).
    /// </summary>
    public class VodUiPageManager : IVodSourceOwner
    {
        protected IVodUI _UI;
        public VodRequestParams RequestParams = new VodRequestParams();
        public VodManager VodManager;

        /// <summary>
        /// Details were asked for to open a series' channel (the film opens when they arrive).
        /// </summary>
        public bool bRequestDetailsForSerChannelMode = false;

        /// <summary>
        /// The listing shown (the last one received).
        /// </summary>
        private List<VodBaseItem> _CurrentList = new List<VodBaseItem>();
        /// <summary>
        /// Sources whose first data is still awaited after Start, and the error one of them gave.
        /// </summary>
        private int _InitPending = 0;
        private string _InitError = null;

        public VodUiPageManager(List<IVodSource> sources, IVodUI ui)
        {
            _UI = ui;
            VodManager = new VodManager(sources, this);
        }

        /// <summary>
        /// A new page (the old one was closed) takes over: the sources may have changed.
        /// </summary>
        public void ReinitAfterNewUI(List<IVodSource> sources, IVodUI ui)
        {
            _UI = ui;
            // Another set of sources starts again from the root.
            bool same = sources != null && sources.Count == VodManager.Sources.Count && sources.TrueForAll(x => VodManager.Sources.Contains(x));
            VodManager = new VodManager(sources, this);
            if (!same)
            {
                RequestParams = new VodRequestParams();
                lock (this)
                {
                    _CurrentList = new List<VodBaseItem>();
                }
            }
        }

        /// <summary>
        /// Asks every source for its first data; when all answered the page gets the listing kept
        /// from before (empty the first time, so the page requests the first genre).
        /// </summary>
        public void Start()
        {
            List<IVodSource> sources = new List<IVodSource>(VodManager.Sources);
            lock (this)
            {
                _InitPending = sources.Count;
                _InitError = null;
            }
            if (sources.Count == 0)
            {
                _UI.IVodUI_AfterStarted("No VOD sources", new List<VodBaseItem>());
                return;
            }
            foreach (IVodSource s in sources)
            {
                if (!s.IVodSource_RequestInitData(this, RequestParams))
                    IVodSourceOwner_InitDataReceived("Request failed");
            }
        }

        /// <summary>
        /// Sets the request after the start (the first genre, default sort).
        /// </summary>
        public void SetupParamsAfterStart()
        {
            if (RequestParams.Path2.Count == 0)
            {
                List<VodGenre> genres = VodManager.GetGenresInList();
                if (genres.Count > 0)
                    RequestParams.Path2.Add(new VodGenreFolder(genres[0]));
            }
            VodGenre g = VodManager.GetGenreOfPath(RequestParams);
            IVodSource s = (g.IsAll ? null : VodManager.FindSourceOfGenre(g)) ?? VodManager.CurrentSource;
            if (s != null)
            {
                VodSortType.Types def = s.IVodSource_GetDefaultSortType();
                List<VodSortType> sorts = s.IVodSource_GetSortTypes();
                VodSortType st = sorts == null ? null : sorts.Find(x => x.Type == def);
                RequestParams.SortType = st ?? new VodSortType(def);
            }
            RequestParams.SearchLine = "";
            RequestParams.Page = 0;
        }

        public void Closing()
        {
            StopCurrentDownloadProcess();
        }

        public void StopCurrentDownloadProcess()
        {
            foreach (IVodSource s in VodManager.Sources)
                s.IVodSource_StopCurrentDownloadProcess();
        }

        /// <summary>
        /// The caption of the level shown: the search text, else the deepest step of the path,
        /// else the source's caption.
        /// </summary>
        public string GetCurrentFolderCaption()
        {
            if (!string.IsNullOrEmpty(RequestParams.SearchLine))
                return "\"" + RequestParams.SearchLine + "\"";
            IRequestPathItem last = RequestParams.LastItemInPath;
            if (last != null)
                return last.IRequestPathItem_GetCaption();
            IVodSource s = VodManager.CurrentSource;
            return s == null ? "" : s.IVodSource_GetCaption();
        }

        /// <summary>
        /// Back one level; false when at the root (the page closes then).
        /// </summary>
        public bool DoBack()
        {
            if (!string.IsNullOrEmpty(RequestParams.SearchLine))
                RequestParams.SearchLine = "";
            else if (RequestParams.Path2.Count > 0)
            {
                IRequestPathItem last = RequestParams.LastItemInPath;
                RequestParams.Path2.RemoveAt(RequestParams.Path2.Count - 1);
                // An "all" step put after a genre without sub-genres (the page gives it the genre's
                // caption) goes with that genre; an "all" sub-genre the user chose does not.
                if (last.IRequestPathItem_IsAll() && RequestParams.Path2.Count > 0
                    && last.IRequestPathItem_GetCaption() == RequestParams.LastItemInPath.IRequestPathItem_GetCaption())
                    RequestParams.Path2.RemoveAt(RequestParams.Path2.Count - 1);
            }
            else
                return false;
            StopCurrentDownloadProcess();
            _UI.IVodUI_BeforeNewRequest();
            VodManager.ReuqestFilmsOrFromBase(RequestParams, false);
            return true;
        }

        /// <summary>
        /// An item of the listing was clicked (isSame: the focused one again): a folder opens its
        /// listing, a film opens.
        /// </summary>
        public void OnItemClick(VodBaseItem item, bool isSame)
        {
            IRequestPathItem folder = item as IRequestPathItem;
            if (folder != null)
            {
                StopCurrentDownloadProcess();
                _UI.IVodUI_BeforeNewRequest();
                // A genre chosen from the list of all genres becomes the first step (the sources
                // read the genre from there).
                if (item is VodGenreFolder && RequestParams.Path2.TrueForAll(x => x.IRequestPathItem_IsAll()))
                    RequestParams.Path2.Clear();
                RequestParams.Path2.Add(folder);
                RequestParams.SearchLine = "";
                RequestParams.Page = 0;
                VodManager.ReuqestFilmsOrFromBase(RequestParams, false);
                return;
            }
            if (item is VodFilm)
                OpenFilm(item);
        }

        /// <summary>
        /// The items of the listing shown whose caption has text (all items for "").
        /// </summary>
        public List<VodBaseItem> OnSearchText(string text)
        {
            List<VodBaseItem> list;
            lock (this)
            {
                list = new List<VodBaseItem>(_CurrentList);
            }
            if (string.IsNullOrEmpty(text))
                return list;
            return list.FindAll(x => GetItemCaption(x).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        static string GetItemCaption(VodBaseItem item)
        {
            VodFilmBase f = item as VodFilmBase;
            if (f != null)
                return f.GetCaption();
            IRequestPathItem p = item as IRequestPathItem;
            return p == null ? "" : (p.IRequestPathItem_GetCaption() ?? "");
        }

        /// <summary>
        /// Plays a film: a film with several files asks which one first; a film whose files come
        /// with its details (sources that cannot open a film by its ID) gets them first.
        /// </summary>
        public void OpenFilm(VodBaseItem item)
        {
            bRequestDetailsForSerChannelMode = false;
            VodFilm film = item as VodFilm;
            if (film == null)
            {
                if (item is IRequestPathItem)
                    OnItemClick(item, true);
                return;
            }
            IVodSource s = VodManager.FindSourceOfItem(film);
            List<VodFilmFile> files = new List<VodFilmFile>();
            if (film.Seasons != null)
            {
                foreach (VodSeason season in film.Seasons)
                    files.AddRange(season.Files);
            }
            if (files.Count > 1)
            {
                _UI.IVodUI_OnMenuForFilmSubItems(film);
                return;
            }
            if (files.Count == 1)
            {
                OpenFilm2(film, files[0]);
                return;
            }
            if (s != null && !s.IVodSource_IsPossibleOpenByFilmID())
            {
                if (film.Seasons == null)
                {
                    // The answer comes to IVodUI_FileDetailsReceived, which opens the film again.
                    bRequestDetailsForSerChannelMode = true;
                    if (!s.IVodSource_RequestDetails(film))
                    {
                        bRequestDetailsForSerChannelMode = false;
                        _UI.IVodUI_FileDetailsReceived(film, "Request failed");
                    }
                }
                else
                    _UI.IVodUI_FileDetailsReceived(film, "No files");
                return;
            }
            OpenFilm2(film, null);
        }

        /// <summary>
        /// Plays one file of a film (null: the film itself): its stream URL from the film's
        /// source, then the URL is played.
        /// </summary>
        public void OpenFilm2(VodFilm film, VodFilmFile file)
        {
            VodSourceBase s = VodManager.FindSourceOfItem(film) as VodSourceBase;
            _UI.IVodUI_BeforeOpenFilm();
            if (s == null)
                return;
            Channel ch = s.MakeChannel(film, file);
            if (!s.RequestUrl(ch, new FilmUrlReceiver(this, film, ch.m_Caption)))
                _UI.IVodUI_FileDetailsReceived(film, "No provider");
        }

        /// <summary>
        /// Plays the stream URL of a film when the service sent one.
        /// </summary>
        private class FilmUrlReceiver : IGetUrlBaseCommandResult
        {
            private VodUiPageManager _Manager;
            private VodFilm _Film;
            private string _Caption;

            public FilmUrlReceiver(VodUiPageManager m, VodFilm film, string caption)
            {
                _Manager = m;
                _Film = film;
                _Caption = caption;
            }

            public void IGetUrlBaseCommandResult_OnFinish(Provider prov, GetUrlBaseParams prms, string url)
            {
                if (string.IsNullOrEmpty(url))
                {
                    _Manager._UI.IVodUI_FileDetailsReceived(_Film, "No stream URL");
                    return;
                }
                CPC.CpcApi.Owner.Threads_AsyncUIRun(new Action(() =>
                {
                    CPC.Engines.SetChannelParams p = CPC.Engines.SetChannelParams.PlaybackAnyUrl(url);
                    p.Channel.m_Caption = _Caption;
                    CPC.Engines.Main.SetCurrentChannel(p);
                }));
            }
        }

        /// <summary>
        /// Loads the seasons of a series when they are not there yet.
        /// </summary>
        public void UpdateSerialsIfNeed(VodFilm film)
        {
            if (film == null || film.SeasonState != VodBaseItem.EDataState.None)
                return;
            IVodSource s = VodManager.FindSourceOfItem(film);
            if (s != null)
                s.IVodSource_UpdateSerials(film);
        }

        public void IVodSourceOwner_InitDataReceived(string err)
        {
            bool all;
            lock (this)
            {
                if (!string.IsNullOrEmpty(err))
                    _InitError = err;
                _InitPending--;
                all = _InitPending == 0;
            }
            if (!all)
                return;
            // The start fails only when no source has genres to show.
            string e = VodManager.GetGenresInList().Count > 0 ? null : _InitError;
            List<VodBaseItem> list;
            lock (this)
            {
                list = string.IsNullOrEmpty(e) ? new List<VodBaseItem>(_CurrentList) : new List<VodBaseItem>();
            }
            _UI.IVodUI_AfterStarted(e, list);
        }

        public void IVodSourceOwner_FilesReceived(VodGenre g, List<VodBaseItem> list, string err, bool isRoot, bool updatedByItemEvents)
        {
            lock (this)
            {
                _CurrentList = string.IsNullOrEmpty(err) && list != null ? list : new List<VodBaseItem>();
            }
            VodManager.StoreInBase(list, err);
            _UI.IVodUI_FilesReceived(err);
        }

        public void IVodSourceOwner_FileDetailsReceived(VodBaseItem film, string err)
        {
            _UI.IVodUI_FileDetailsReceived(film, err);
        }

        public void IVodSourceOwner_FilesReceivedAfterEmptySubGenres()
        {
            _UI.IVodUI_FilesReceivedAfterEmptySubGenres();
        }
    }
}
