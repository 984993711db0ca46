/*
 * Gives every user action a fixed integer ID, which each action class returns from GetID. The
 * values are set explicitly and do not follow declaration order, so an ID stays the same wherever
 * its member sits in the list.
 */
namespace CPC.Actions
{
    public enum EAction : int
    {
        None = 0,
        Pause = 1,
        TimeShiftLeft = 2,
        TimeShiftRight = 3,

        /// <summary>
        /// The timeshift jump IDs 42 and 43 sit beside the other timeshift members but take values
        /// after PowerOff (41). Values 0 to 44 are all in use, so a new member needs 45.
        /// </summary>
        TimeShiftStart = 42,
        TimeShiftEnd = 43,

        Stop = 4,
        VolumeUp = 5,
        VolumeDown = 6,
        Mute = 7,
        SwitchAudioTrack = 8,
        Subtitles = 9,
        SwitchRecord = 10,
        StartRecord = 11,
        StopRecord = 12,
        ChannelPlus = 13,
        ChannelMinus = 14,
        FavoriteStateSwitch = 26,
        LastChannel = 27,
        ZoomIn = 15,
        ZoomOut = 16,
        SwitchRatio = 17,
        SwitchLetterBox = 18,
        Guide = 19,
        ChannelInfo = 20,
        ContextMenu = 21,
        ChannelList = 22,
        Exit = 23,
        Sleep = 24,
        UpdateCurrentChannelList = 25,
        Teletext = 28,
        History = 29,
        ToFavoritesChannelList = 30,
        PageUp = 31,
        PageDown = 32,
        AppWindowFullScreen = 33,
        AppWindowWindowedFullScreen = 34,
        Back = 35,
        OK = 36,
        Up = 37,
        Down = 38,
        Left = 39,
        Right = 40,
        PowerOff = 41,
        PIP = 44,
    }
}
