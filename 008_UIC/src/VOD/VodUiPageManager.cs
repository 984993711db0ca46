using System.Collections.Generic;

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
            VodManager = new VodManager(sources, this);
        }

        public void Start()
        {
            // FILL: caller UICVodLeftMenuPageModel.cs:60. Ask every source for its first data
            // (IVodSource_RequestInitData(this, RequestParams)); when all answered (or at once when
            // the path is kept from before) call _UI.IVodUI_AfterStarted(err, the root items).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Sets the request after the start (the first genre, default sort).
        /// </summary>
        public void SetupParamsAfterStart()
        {
            // FILL: caller UICVodLeftMenuPageModel.cs:271. With an empty path put the first genre of
            // VodManager.GetGenresInList() (or VodGenre.All()) into RequestParams.Path2, the first
            // sort type into SortType, SearchLine "".
            throw new System.NotImplementedException("FILL");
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
        /// The caption of the level shown: the deepest step of the path, or the search text.
        /// </summary>
        public string GetCurrentFolderCaption()
        {
            // FILL: callers UICVodLeftMenuPageModel.cs:70,293. The search text in quotes while
            // searching, else the caption of RequestParams.LastItemInPath, else the source's caption
            // (IVodSource_GetCaption of the first source).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Back one level; false when at the root (the page closes then).
        /// </summary>
        public bool DoBack()
        {
            // FILL: caller UICVodLeftMenuPageModel.cs:85. Drop the last step of RequestParams.Path2
            // (or the search), request the films of the level above (VodManager.ReuqestFilmsOrFromBase)
            // and return true; false when the path is empty.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// An item of the listing was clicked (isSame: the focused one again).
        /// </summary>
        public void OnItemClick(VodBaseItem item, bool isSame)
        {
            // FILL: callers UICVodLeftMenuPageModel.cs:176,181,346. A folder/genre item: add it to the
            // path and request its films (_UI.IVodUI_BeforeNewRequest first); a film: request its
            // details (IVodSource_RequestDetails) and show them (_UI.IVodUI_OnFilmDetails), a second
            // click (isSame) opens it (OpenFilm).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// The items whose caption has text (all items for "").
        /// </summary>
        public List<VodBaseItem> OnSearchText(string text)
        {
            // FILL: caller UICVodLeftMenuPageModel.cs:153. Set RequestParams.SearchLine and return the
            // items of the current listing matching it (case-insensitive, VodFilmBase.GetCaption()).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Plays a film (a series asks which file first).
        /// </summary>
        public void OpenFilm(VodBaseItem item)
        {
            // FILL: callers VODFilmdInfoLeftMenuModel.cs:72,114, UICVodLeftMenuPageModel.cs:312.
            // _UI.IVodUI_BeforeOpenFilm(); a series with several files -> _UI.IVodUI_OnMenuForFilmSubItems;
            // a film -> its stream URL from the source, played through CPC.Engines.Main.SetCurrentChannel
            // (SetChannelParams.PlaybackAnyUrl with the film's caption).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Plays one file of a series.
        /// </summary>
        public void OpenFilm2(VodFilm film, VodFilmFile file)
        {
            // FILL: caller UICVodLeftMenuPageModel.cs:254 (the file chosen from the series menu).
            // The stream URL of the file from the film's source, played like OpenFilm.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Loads the seasons of a series when they are not there yet.
        /// </summary>
        public void UpdateSerialsIfNeed(VodFilm film)
        {
            // FILL: caller VODFilmdInfoLeftMenuModel.cs:65. When film.SeasonState is None ask its
            // source (IVodSource_UpdateSerials); the page updates when the details arrive.
            throw new System.NotImplementedException("FILL");
        }

        public void IVodSourceOwner_InitDataReceived(string err)
        {
            // FILL: a source answered IVodSource_RequestInitData; when all did, _UI.IVodUI_AfterStarted.
            throw new System.NotImplementedException("FILL");
        }

        public void IVodSourceOwner_FilesReceived(VodGenre g, List<VodBaseItem> list, string err, bool isRoot, bool updatedByItemEvents)
        {
            // FILL: the films of a request arrived: keep them as the current listing (and in the
            // cache of VodManager) and tell _UI.IVodUI_FilesReceived(err).
            throw new System.NotImplementedException("FILL");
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
