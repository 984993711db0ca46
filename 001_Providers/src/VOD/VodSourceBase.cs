using System.Collections.Generic;
using Providers.OTTBase;

namespace VOD
{
    /// <summary>
    /// Video-on-demand source of an OTT service; the service classes implement the requests
    /// through the service's API manager and report to Owner.
    /// </summary>
    public abstract class VodSourceBase : IVodSource
    {
        public delegate void OnReceiveFilmDetailsEventHandler(VodBaseItem film, string err);

        private ApiManagerBase m_ApiManager;

        public VodSourceBase(ApiManagerBase api)
        {
            m_ApiManager = api;
        }

        public ApiManagerBase ApiManagerBase => m_ApiManager;

        /// <summary>
        /// Receiver of the results, set by IVodSource_RequestInitData.
        /// </summary>
        public IVodSourceOwner Owner { get; set; }

        public abstract bool IVodSource_RequestInitData(IVodSourceOwner owner, VodRequestParams req);
        public abstract bool IVodSource_ReuqestFilms(VodRequestParams req);
        public abstract bool IVodSource_RequestDetails(VodBaseItem film);
        public abstract List<VodGenre> IVodSource_GetGenres();
        public abstract List<VodSortType> IVodSource_GetSortTypes();
        public abstract bool IVodSource_IsPossibleOpenByFilmID();

        /// <summary>
        /// Sources without incremental updates answer false (nothing requested).
        /// </summary>
        public virtual bool IVodSource_RequesUpdateOfFilm(VodRequestParams req, VodBaseItem item)
        {
            return false;
        }

        /// <summary>
        /// Sources without series answer false (nothing requested).
        /// </summary>
        public virtual bool IVodSource_UpdateSerials(VodFilm film)
        {
            return false;
        }

        /// <summary>
        /// Sources that download nothing in the background have nothing to stop.
        /// </summary>
        public virtual void IVodSource_StopCurrentDownloadProcess()
        {
        }

        public virtual string IVodSource_GetCaption()
        {
            OTTBaseProviderType pt = m_ApiManager == null ? null : m_ApiManager.GetProviderType();
            return pt == null ? "" : pt.GetCaption();
        }

        public virtual bool IVodSource_IsAnyProcesses()
        {
            return false;
        }

        public VodSortType.Types IVodSource_GetDefaultSortType()
        {
            List<VodSortType> list = IVodSource_GetSortTypes();
            return list != null && list.Count > 0 ? list[0].Type : VodSortType.Types.ByCaption;
        }

        public virtual string IVodSource_GetDefaultExtForDownload()
        {
            return ".mp4";
        }

        /// <summary>
        /// The channel that plays a film (file null) or one file of it: the service's ID of the
        /// file (else of the film) under the film's device, with the film's address.
        /// </summary>
        internal virtual BaseTypes.Channel MakeChannel(VodFilm film, VodFilmFile file)
        {
            BaseTypes.Channel ch = new BaseTypes.Channel();
            ch.m_Caption = film.GetCaption();
            if (file != null && !string.IsNullOrEmpty(file.Caption))
                ch.m_Caption += " - " + file.Caption;
            ch.m_Url = film.Url ?? "";
            BaseTypes.DeviceID dev = film.DeviceID.m_ID.IsEmpty() ? IVodSource_GetDeviceID() : film.DeviceID.m_ID;
            ch.m_ID = new BaseTypes.ChannelID(file != null ? file.ID : film.ID, dev);
            return ch;
        }

        /// <summary>
        /// Asks the service (its TV provider) for the stream URL of a channel made by MakeChannel;
        /// the answer goes to resultApi. False when it could not be asked.
        /// </summary>
        internal bool RequestUrl(BaseTypes.Channel ch, IGetUrlBaseCommandResult resultApi)
        {
            OTTBaseProviderType pt = m_ApiManager == null ? null : m_ApiManager.GetProviderType();
            OTTBaseProvider prov = pt == null ? null : pt.GetTvProvider() as OTTBaseProvider;
            if (prov == null)
                return false;
            return m_ApiManager.RequestUrl(prov, new GetUrlBaseParams(ch, System.DateTime.MinValue, 0), resultApi, true);
        }

        public BaseTypes.DeviceID IVodSource_GetDeviceID()
        {
            return m_ApiManager == null ? new BaseTypes.DeviceID(0) : m_ApiManager.GetVodDeviceID();
        }
    }
}
