namespace BaseEngine
{
    /// <summary>
    /// What a graph plays, as the engine reports it ("pt"). PT_Channel is 0, so a TimeShiftStatus
    /// that is never filled describes live channel playback. For Live, Live2 and Playback the
    /// times carry no wall clock, and the state parser moves them to start at today's midnight.
    /// </summary>
    public enum EPlaybackType
    {
        PT_Channel = 0,
        Playback = 1,
        Live = 2,
        Live2 = 3,
    }
}
