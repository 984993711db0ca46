namespace EPG.Data
{
    /// <summary>
    /// Which event EpgChannel.unsafeGetEventByOrder returns relative to a time.
    /// </summary>
    public enum EEventOrder
    {
        Current,
        Next,
        NextAfterNext
    }
}
