using System;

namespace Providers
{
    /// <summary>
    /// What the engine and the UI can do with the channels of a provider.
    /// </summary>
    [Flags]
    public enum AvailableFunctions
    {
        None = 0,
        DvbScan = 0x00000001,
        DvbTuner = 0x00000002,
        Transponders = 0x00000004,
        DiseqPositioner = 0x00000008,
        CAM = 0x00000010,
        Modules = 0x00000020,
        Plugins = 0x00000040,
        Mosaic = 0x00000080,
        Teletext = 0x00000100,
        Subtitles = 0x00000200,
        Guide = 0x00000400,
        TsDemux = 0x00000800,
        SubChannels = 0x00001000,
        SavePlaylist = 0x00002000,
        PossibleChannelNumberFromSID = 0x00004000,
        UpdateAfterNewTransponderFiles = 0x00008000,
        /// <summary>
        /// The scanner lists the found channels without a heading per transponder.
        /// </summary>
        NoChannelListGroups = 0x00010000
    }
}
