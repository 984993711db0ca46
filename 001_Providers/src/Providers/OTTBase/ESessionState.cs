namespace Providers.OTTBase
{
    /// <summary>
    /// Login state of an OTT provider.
    /// </summary>
    public enum ESessionState
    {
        None,
        LoggingIn,
        Session,
        Error
    }
}
