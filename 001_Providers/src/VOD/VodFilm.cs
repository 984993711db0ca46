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
        /// Asks for the small cover (_SmallCoverUrl); SmallLogoLoaded tells the result: at once
        /// when the cover is in the cache folder (unless force), else after its download.
        /// </summary>
        public void RequestSmallLogo(bool force)
        {
            string url = _SmallCoverUrl;
            if (string.IsNullOrEmpty(url))
            {
                RaiseSmallLogoLoaded(true, null, false, null);
                return;
            }
            NoPCL.PclFolder folder;
            NoPCL.PclFile file;
            try
            {
                folder = ExchangeHub.LogosDownloader.GetLogosFolder().OpenOrCreateFolder("VOD");
                file = folder.OpenFileInfo(CoverFileName(url));
            }
            catch (System.Exception)
            {
                folder = null;
                file = null;
            }
            if (!force && file != null && file.IsExists() && file.GetFileSize() > 0)
            {
                SmallLogoDataState = EDataState.Ready;
                RaiseSmallLogoLoaded(false, file.GetLongFileName(), false, null);
                return;
            }
            lock (this)
            {
                // One download for all requests of the film; its end raises the event for all.
                if (SmallLogoDataState == EDataState.Waiting)
                    return;
                SmallLogoDataState = EDataState.Waiting;
            }
            System.Threading.Tasks.Task.Run(() =>
            {
                byte[] data = null;
                try
                {
                    if (url.StartsWith("data:", System.StringComparison.OrdinalIgnoreCase))
                    {
                        int comma = url.IndexOf(',');
                        if (comma > 0 && url.Substring(0, comma).EndsWith(";base64", System.StringComparison.OrdinalIgnoreCase))
                            data = System.Convert.FromBase64String(url.Substring(comma + 1));
                    }
                    else
                    {
                        using (NoPCLImp.MyGZipWebClient wc = new NoPCLImp.MyGZipWebClient())
                        {
                            wc.Timeout = System.TimeSpan.FromSeconds(30);
                            data = wc.DownloadData(url);
                        }
                    }
                }
                catch (System.Exception)
                {
                    data = null;
                }
                if (data == null || data.Length == 0)
                {
                    SmallLogoDataState = EDataState.None;
                    RaiseSmallLogoLoaded(true, null, true, null);
                    return;
                }
                string fname = null;
                try
                {
                    if (file != null)
                    {
                        using (System.IO.Stream st = file.OpenOrCreateStreamForWrite())
                        {
                            st.SetLength(0);
                            st.Write(data, 0, data.Length);
                        }
                        file.AfterCloseLastStream();
                        fname = file.GetLongFileName();
                    }
                }
                catch (System.Exception)
                {
                    fname = null;
                }
                SmallLogoDataState = EDataState.Ready;
                // Without a stored file the image itself goes to the receiver.
                RaiseSmallLogoLoaded(false, fname, true, fname == null ? data : null);
            });
        }

        /// <summary>
        /// Cache file name of a cover: a hash of its URL with the URL's extension.
        /// </summary>
        static string CoverFileName(string url)
        {
            byte[] h = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(url));
            string ext = ".img";
            if (!url.StartsWith("data:", System.StringComparison.OrdinalIgnoreCase))
            {
                string path = url;
                int q = path.IndexOfAny(new char[] { '?', '#' });
                if (q >= 0)
                    path = path.Substring(0, q);
                string e = System.IO.Path.GetExtension(path);
                if (!string.IsNullOrEmpty(e) && e.Length <= 5)
                    ext = e.ToLowerInvariant();
            }
            return System.Convert.ToHexString(h).ToLowerInvariant() + ext;
        }

        public override string GetCaption()
        {
            return string.IsNullOrEmpty(Caption) ? (_FilmInfo._Caption ?? "") : Caption;
        }

        /// <summary>
        /// The address of the film itself, or the command the source plays it with ("" when only
        /// its files can be played).
        /// </summary>
        public string Url = "";

        /// <summary>
        /// Set by the list views: called when the short description of a film that waited for it
        /// arrived; the argument tells whether it was the last film of its page.
        /// </summary>
        public System.Action<bool> ShortDescriptionLoaded;
    }
}
