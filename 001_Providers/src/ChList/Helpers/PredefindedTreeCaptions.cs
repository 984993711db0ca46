using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using NoPCL;
using Tools;

namespace ChList.Helpers
{
    /// <summary>
    /// Captions for the fixed tree nodes. Only those changed by the user are saved, in
    /// UserTreeNames.txt in the channel list's current path.
    /// </summary>
    public class PredefindedTreeCaptions
    {
        public static PredefindedTreeCaptions _m = new PredefindedTreeCaptions();
        string _MostPopular;
        bool _bMostPopularByUser;
        string _Recorded;
        bool _bRecordedByUser;
        string _Playlist;
        bool _bPlaylistByUser;
        /// <summary>
        /// Nine favourites groups, indexed by bit 0 to 8.
        /// </summary>
        string[] _FavoritesCaptions = new string[9];
        bool[] _FavoritesCaptionsByUser = new bool[9];
 
        ChannelList _ChannelList;
 
        public PredefindedTreeCaptions()
        {
        }
        /// <summary>
        /// Bit 0 gets the plain caption; the others get "#n", e.g. bit 3 gives "...#3".
        /// </summary>
        string GetDefaultFavoritesCaption(int bit_index)
        {
            string result = PEMain.st.GetString(ProvidersEngine.EStrings.ChannelListCaption_Favorites);
            if (bit_index > 0) result += "#" + bit_index.ToString();
            return result;
        }
        /// <summary>
        /// The index must be in 0..8, otherwise the array access throws.
        /// </summary>
        public string GetFavoritesCaption(int bit_index)
        {
            return _FavoritesCaptions[bit_index];
        }
        /// <summary>
        /// Writes the whole file again on every real change. Setting the same value again does
        /// nothing.
        /// </summary>
        public void SetFavoritesCaption(int bit_index, string newValue)
        {
            if (newValue == _FavoritesCaptions[bit_index]) return;
            _FavoritesCaptionsByUser[bit_index] = true;
            _FavoritesCaptions[bit_index] = newValue;
            Save();
        }
        public string GetPlaylistCaption()
        {
            return _Playlist;
        }
        public void SetPlaylistCaption(string s)
        {
            if (_Playlist == s) return;
            _bPlaylistByUser = true;
            _Playlist = s;
            Save();
        }
        public string GetMostPopularCaption()
        {
            return _MostPopular;
        }
        public void SetMostPopularCaption(string s)
        {
            if (_MostPopular == s) return;
            _bMostPopularByUser = true;
            _MostPopular = s;
            Save();
        }
        public string GetRecordedCaption()
        {
            return _Recorded;
        }
        public void SetRecordedCaption(string s)
        {
            if (_Recorded == s) return;
            _bRecordedByUser = true;
            _Recorded = s;
            Save();
        }


        /// <summary>
        /// Must run before any Set call, because Save needs _ChannelList for the file path.
        /// </summary>
        public void Init(ChannelList list)
        {
            _ChannelList = list;
            Load();
        }
        PclFile GetFileName()
        {
            return _ChannelList.CurrentPath.OpenFileInfo("UserTreeNames.txt");
        }

        void SetDefault()
        {
            _MostPopular = PEMain.st.GetString(ProvidersEngine.EStrings.ChannelListCaption_MostPopular);
            _bMostPopularByUser = false;
            _Recorded = PEMain.st.GetString(ProvidersEngine.EStrings.ChannelListCaption_Recorded);
            _bRecordedByUser = false;
            _Playlist = "Playlist";
            _bPlaylistByUser = false;
            for (int a = 0; a < 9; a++)
            {
                _FavoritesCaptions[a] = GetDefaultFavoritesCaption(a);
                _FavoritesCaptionsByUser[a] = false;
            }
        }

        /// <summary>
        /// Defaults come first, so lines that are missing or bad keep the default. Any read error
        /// is swallowed.
        /// </summary>
        void Load()
        {
            SetDefault();
            try
            {
                PclFile file = GetFileName();
                if (file.IsExists())
                {
                    string[] lines = file.ReadAllLines(null);
                    foreach (var item in lines)
                    {
                        int pos = item.IndexOf("=");
                        // Lines look like "key=value" and the key must be at least 3 characters.
                        // Only the first 3 characters choose the field, so "record=x" also counts
                        // as "rec".
                        if (pos >= 3)
                        {
                            string name = item.Substring(0, pos).ToLower();
                            string value = item.Substring(pos + 1);
                            switch (name.Substring(0, 3))
                            {
                                case "fav":
                                    {
                                        // "fav3=News" sets bit 3. A negative number makes the
                                        // array access throw, and that ends the whole load through
                                        // the catch.
                                        int index = MyStrings.SafeToInt(name.Substring(3));
                                        if (index < _FavoritesCaptions.Length)
                                        {
                                            _FavoritesCaptions[index] = value;
                                            _FavoritesCaptionsByUser[index] = true;
                                        }
                                        break;
                                    }
                                case "rec":
                                    {
                                        _Recorded = value;
                                        _bRecordedByUser = true;
                                        break;
                                    }
                                case "mop":
                                    {
                                        _MostPopular = value;
                                        _bMostPopularByUser = true;
                                        break;
                                    }
                                case "pll":
                                    {
                                        _Playlist = value;
                                        _bPlaylistByUser = true;
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Only user-set captions are written, so defaults that depend on the UI language are never
        /// fixed in the file.
        /// </summary>
        void Save()
        {
            List<string> list = new List<string>();
            if(_bMostPopularByUser) list.Add("mop=" + _MostPopular);
            if (_bRecordedByUser) list.Add("rec=" + _Recorded);
            if (_bPlaylistByUser) list.Add("pll=" + _Playlist);
            for (int a = 0; a < _FavoritesCaptions.Length; a++)
            {
                if (_FavoritesCaptionsByUser[a])
                {
                    list.Add("fav" + a.ToString() + "=" + _FavoritesCaptions[a]);
                }
            }

            try
            {
                GetFileName().WriteAllLinesDef(list.ToArray());
            }
            catch
            {
                ChannelList.g_Log.WriteLine("File error in UserTreeNames!!!");
            }
        }

    }
}
