namespace BaseEngine
{
    /// <summary>
    /// Connection state of a graph or tuner as the engine reports it (a number). Offline is 0;
    /// every error is below 0, since GraphStatus.IsError tests (int)state &lt; 0, and every other
    /// state is above 0.
    /// </summary>
    public enum ENetworkConnectionStatus
    {
        NetError_HostNotFounded = -1,
        NetError_BadAddress = -2,
        NetError_DnsError = -3,
        NetError_ConnectionFailed = -4,
        NetError_InvalidURL = -5,
        NetError_ResourceNotFounded404 = -6,
        NetError_HtmlAnswer = -7,
        NetError_TimeOut = -8,
        NetError_NotSupported = -9,
        NetError_401InvalidLoginPass = -10,
        NetError_CannotFindActivePeers = -11,
        NetError_NoAdsOnly = -12,

        Offline = 0,
        Starting = 1,
        Preparing2 = 2,
        TokensRequestFinished = 3,
        Registred = 4,
        Buffering = 5,
        Ready = 6,
        Playing = 7,
        Stopped = 8,
        Done = 9,
        UserCanceled = 10,
    }
}
