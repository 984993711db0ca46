/*
 * Declares the contracts between a content source, the object that owns it, the user interface and
 * image receivers, and implements no behaviour itself. A source is given its owner through
 * IVodSource_RequestInitData, and the owner's methods carry results back as items, lists and an
 * error string.
 */
using System.Collections.Generic;



namespace VOD
{
    public interface IVodSource
    {
        /// <summary>
        /// The owner for the IVodSourceOwner callbacks is passed only here; no other IVodSource
        /// member takes one.
        /// </summary>
        bool IVodSource_RequestInitData(IVodSourceOwner owner, VodRequestParams req);
        bool IVodSource_ReuqestFilms(VodRequestParams req);
        bool IVodSource_RequestDetails(VodBaseItem film);
        bool IVodSource_RequesUpdateOfFilm(VodRequestParams req, VodBaseItem item);
        bool IVodSource_UpdateSerials(VodFilm film);
        void IVodSource_StopCurrentDownloadProcess();
        string IVodSource_GetCaption();
        VodSortType.Types IVodSource_GetDefaultSortType();
        List<VodSortType> IVodSource_GetSortTypes();
        List<VodGenre> IVodSource_GetGenres();
        bool IVodSource_IsAnyProcesses();
        bool IVodSource_IsPossibleOpenByFilmID();
        string IVodSource_GetDefaultExtForDownload();
        BaseTypes.DeviceID IVodSource_GetDeviceID();
    }

    public interface IVodSourceOwner
    {
        void IVodSourceOwner_InitDataReceived(string err);
        /// <summary>
        /// A result comes as one genre's item list plus an error string and two flags.
        /// </summary>
        void IVodSourceOwner_FilesReceived(VodGenre g, List<VodBaseItem> list, string err, bool isRoot, bool updatedByItemEvents);
        void IVodSourceOwner_FileDetailsReceived(VodBaseItem film, string err);
        void IVodSourceOwner_FilesReceivedAfterEmptySubGenres();
    }

    public interface IVodUI
    {
        void IVodUI_OnFilmDetails(VodBaseItem film);
        void IVodUI_OnMenuForFilmSubItems(VodFilm film);
        void IVodUI_BeforeNewRequest();
        void IVodUI_BeforeOpenFilm();
        void IVodUI_AfterStarted(string err, List <VodBaseItem> list);
        void IVodUI_FilesReceived(string err);
        void IVodUI_FileDetailsReceived(VodBaseItem film, string err);
        void IVodUI_FilesReceivedAfterEmptySubGenres();
    }

    public interface IVodeBaseItemImageReceiver
    {
        /// <summary>
        /// Image consumers need only this one method, which takes a file name and an error flag.
        /// </summary>
        void OnAsyncImageUpdate(string fname, bool err);
    }
}
