using System.Collections.Generic;
using BaseTypes;

namespace VOD
{
    /// <summary>
    /// A film or series of a video-on-demand source; a series has seasons with files.
    /// </summary>
    public class VodFilm : VodFilmBase
    {
        private DeviceIDWT m_DeviceID;

        public OttID ID = OttID.Empty();
        public VodFilmInfo _FilmInfo = new VodFilmInfo();
        public string _SmallCoverUrl = "";
        public string _BigCoverUrl = "";
        public List<VodSeason> Seasons = null;
        public EDataState SeasonState = EDataState.None;

        public VodFilm(DeviceIDWT deviceID)
        {
            m_DeviceID = deviceID;
        }

        public DeviceIDWT DeviceID => m_DeviceID;

        /// <summary>
        /// err: the cover could not be had; fname: the cover file; async: it arrived later than
        /// the request; imageFromUrl: the image itself when it was not stored in a file.
        /// </summary>
        public delegate void SmallLogoLoadedHandler(bool err, string fname, bool async, byte[] imageFromUrl);

        /// <summary>
        /// Raised by RequestSmallLogo when the small cover is there (at once from the cache, or
        /// after its download).
        /// </summary>
        public event SmallLogoLoadedHandler SmallLogoLoaded;

        protected void RaiseSmallLogoLoaded(bool err, string fname, bool async, byte[] imageFromUrl)
        {
            SmallLogoLoadedHandler h = SmallLogoLoaded;
            if (h != null)
                h(err, fname, async, imageFromUrl);
        }

        /// <summary>
        /// Asks for the small cover (_SmallCoverUrl); SmallLogoLoaded tells the result.
        /// </summary>
        public void RequestSmallLogo(bool force)
        {
            // FILL: callers UIC/VODUi/VODFilmdInfoLeftMenuModel.cs:89 (force false, the info page
            // subscribed to SmallLogoLoaded at :64) and the VOD list views. With no _SmallCoverUrl
            // raise SmallLogoLoaded(true, null, false, null). A cover already in the cache folder of
            // the VOD covers (file name from the URL) is raised at once (false, path, false, null)
            // unless force; else SmallLogoDataState = Waiting and the URL is downloaded on a task
            // (ExchangeHub / Tools.MyUrl; http(s) or a data: URL) into the cache, then
            // SmallLogoDataState = Ready and SmallLogoLoaded(false, path, true, bytes-or-null), on a
            // failure None and SmallLogoLoaded(true, null, true, null). Several requests of the same
            // film share one download.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// The short description arrived (ok) or failed to load.
        /// </summary>
        public void ShortDescriptionLoaded(bool ok)
        {
            ShortDescriptionDataState = ok ? EDataState.Ready : EDataState.None;
        }
    }
}
