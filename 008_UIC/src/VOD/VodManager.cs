using System;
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

        /// <summary>
        /// Listings received before, by request (source, path, sort, search), with their time.
        /// </summary>
        private Dictionary<string, KeyValuePair<DateTime, List<VodBaseItem>>> _Base = new Dictionary<string, KeyValuePair<DateTime, List<VodBaseItem>>>();
        private static readonly TimeSpan BaseFreshTime = TimeSpan.FromMinutes(30);
        /// <summary>
        /// The request whose answer is awaited, its source, and the key it is stored under.
        /// </summary>
        private string _PendingKey = null;
        private IVodSource _CurrentSource = null;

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
        /// The source the listing shown comes from (the first one before any request).
        /// </summary>
        public IVodSource CurrentSource
        {
            get { return _CurrentSource ?? (_Sources.Count > 0 ? _Sources[0] : null); }
        }

        /// <summary>
        /// The genres of the sources, without duplicates by caption, in the order the sources give.
        /// </summary>
        public List<VodGenre> GetGenresInList()
        {
            List<VodGenre> list = new List<VodGenre>();
            HashSet<string> captions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (IVodSource s in _Sources)
            {
                List<VodGenre> gl = s.IVodSource_GetGenres();
                if (gl == null)
                    continue;
                foreach (VodGenre g in gl)
                {
                    if (g != null && captions.Add(g.Caption ?? ""))
                        list.Add(g);
                }
            }
            return list;
        }

        /// <summary>
        /// The sort orders of the source shown, then those only the other sources offer.
        /// </summary>
        public List<VodSortType> GetSortTypes()
        {
            List<VodSortType> list = new List<VodSortType>();
            List<IVodSource> sources = new List<IVodSource>(_Sources);
            IVodSource cur = CurrentSource;
            if (cur != null)
            {
                sources.Remove(cur);
                sources.Insert(0, cur);
            }
            foreach (IVodSource s in sources)
            {
                List<VodSortType> sl = s.IVodSource_GetSortTypes();
                if (sl == null)
                    continue;
                foreach (VodSortType t in sl)
                {
                    if (t != null && !list.Exists(x => x.Type == t.Type))
                        list.Add(t);
                }
            }
            return list;
        }

        /// <summary>
        /// The source a genre belongs to (the one whose genre list holds it, else one with a genre
        /// of that ID); null for a genre of no source.
        /// </summary>
        public IVodSource FindSourceOfGenre(VodGenre g)
        {
            if (g == null)
                return null;
            foreach (IVodSource s in _Sources)
            {
                List<VodGenre> gl = s.IVodSource_GetGenres();
                if (gl != null && gl.Contains(g))
                    return s;
            }
            foreach (IVodSource s in _Sources)
            {
                List<VodGenre> gl = s.IVodSource_GetGenres();
                if (gl != null && gl.Exists(x => x.IsSame(g)))
                    return s;
            }
            return null;
        }

        /// <summary>
        /// The source of a film: by its device, else the source shown.
        /// </summary>
        public IVodSource FindSourceOfItem(VodBaseItem item)
        {
            VodFilm f = item as VodFilm;
            if (f != null)
            {
                foreach (IVodSource s in _Sources)
                {
                    if (s.IVodSource_GetDeviceID().Compare(f.DeviceID.m_ID) == 0)
                        return s;
                }
            }
            return CurrentSource;
        }

        /// <summary>
        /// Asks the source of item for its newest data; true when the request went out (the
        /// answer comes through the owner).
        /// </summary>
        public bool RequesUpdateOfFilm(VodRequestParams req, VodBaseItem item)
        {
            if (item == null)
                return false;
            IVodSource first = FindSourceOfItem(item);
            if (first != null && first.IVodSource_RequesUpdateOfFilm(req, item))
                return true;
            foreach (IVodSource s in _Sources)
            {
                if (s != first && s.IVodSource_RequesUpdateOfFilm(req, item))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The genre the sources are asked for: the genre of the first step of the path, "all"
        /// at the root.
        /// </summary>
        public static VodGenre GetGenreOfPath(VodRequestParams req)
        {
            VodGenreFolder f = req.Path2.Count > 0 ? req.Path2[0] as VodGenreFolder : null;
            return f != null && f.Genre != null ? f.Genre : VodGenre.All();
        }

        private static string MakeKey(IVodSource s, VodRequestParams req)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(s == null ? "" : s.IVodSource_GetDeviceID().ToString());
            foreach (IRequestPathItem p in req.Path2)
                sb.Append('/').Append(p.IRequestPathItem_GetID());
            sb.Append('|').Append((int)req.SortType.Type).Append('|').Append(req.SearchLine ?? "");
            return sb.ToString();
        }

        /// <summary>
        /// Requests the films of req: from the films stored before when they are fresh (unless
        /// forceFromServer), else from the source of the path's genre (the source shown at the
        /// root); the answer comes through the owner (IVodSourceOwner_FilesReceived).
        /// </summary>
        public void ReuqestFilmsOrFromBase(VodRequestParams req, bool forceFromServer)
        {
            req.CurrentGenrePath = GetGenreOfPath(req);
            IVodSource s = req.CurrentGenrePath.IsAll ? CurrentSource : (FindSourceOfGenre(req.CurrentGenrePath) ?? CurrentSource);
            if (s == null)
            {
                _Owner.IVodSourceOwner_FilesReceived(req.CurrentGenrePath, new List<VodBaseItem>(), "No VOD sources", true, false);
                return;
            }
            if (_CurrentSource != null && _CurrentSource != s)
                _CurrentSource.IVodSource_StopCurrentDownloadProcess();
            _CurrentSource = s;
            string key = MakeKey(s, req);
            KeyValuePair<DateTime, List<VodBaseItem>> stored;
            lock (_Base)
            {
                _PendingKey = key;
                if (forceFromServer || !_Base.TryGetValue(key, out stored) || DateTime.UtcNow - stored.Key > BaseFreshTime)
                    stored = new KeyValuePair<DateTime, List<VodBaseItem>>(DateTime.MinValue, null);
            }
            if (stored.Value != null)
            {
                _Owner.IVodSourceOwner_FilesReceived(req.CurrentGenrePath, stored.Value, null, req.Path2.Count == 0, false);
                return;
            }
            if (!s.IVodSource_ReuqestFilms(req))
                _Owner.IVodSourceOwner_FilesReceived(req.CurrentGenrePath, new List<VodBaseItem>(), "Request failed", req.Path2.Count == 0, false);
        }

        /// <summary>
        /// Keeps a listing that arrived for the request awaited, once no film of it waits for its
        /// page.
        /// </summary>
        public void StoreInBase(List<VodBaseItem> list, string err)
        {
            lock (_Base)
            {
                if (_PendingKey == null)
                    return;
                if (string.IsNullOrEmpty(err) && list != null && list.Count > 0 && !list.Exists(x => x.ShortDescriptionDataState == VodBaseItem.EDataState.Waiting))
                    _Base[_PendingKey] = new KeyValuePair<DateTime, List<VodBaseItem>>(DateTime.UtcNow, list);
                else
                    _Base.Remove(_PendingKey);
            }
        }
    }
}
