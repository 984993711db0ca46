namespace BaseTypes
{
    /// <summary>
    /// Kind of tuner or source a device or channel belongs to. The engine sends and takes the
    /// number ("tun"), so the values are fixed; the other names are spellings used across the code
    /// for the same kind.
    /// </summary>
    public enum ETunerTypes
    {
        UNKNOW = 0,
        Satellite = 1, Sat = Satellite, DVBS = Satellite, DVBS2 = Satellite, DVB_S2 = Satellite, ET_DVB_S = Satellite, tDvbS = Satellite, ttDVBS2 = Satellite,
        Cable = 2, CableT = Cable, tDvbC = Cable, ttDVBC = Cable,
        Terrestrial = 3, Terristial = Terrestrial, DVBT = Terrestrial, tDvbT = Terrestrial, ttDVBT = Terrestrial,
        ATSC = 4, ttATSC = ATSC,
        IPTV = 5, ttIPTV = IPTV, ET_IPTV = IPTV, URL = IPTV,
        InternetTV = 6, tInternetTV = InternetTV, M3U_Playlist = InternetTV,
        Analog = 7, ttAnalogTV = Analog,
        ttFilename = 8,
        Terristial2 = 9, DVBT2 = Terristial2, tDvbT2 = Terristial2, ttDVBT2 = Terristial2,
    }
}
