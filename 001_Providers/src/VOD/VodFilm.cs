using System.Collections.Generic;
using BaseTypes;

namespace VOD
{
    /// <summary>
    /// A film or series of a video-on-demand source; a series has seasons with files.
    /// </summary>
    public class VodFilm : VodBaseItem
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
        /// The short description arrived (ok) or failed to load.
        /// </summary>
        public void ShortDescriptionLoaded(bool ok)
        {
            ShortDescriptionDataState = ok ? EDataState.Ready : EDataState.None;
        }
    }
}
