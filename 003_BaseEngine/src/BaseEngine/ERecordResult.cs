namespace BaseEngine
{
    /// <summary>
    /// Outcome of a request to start a recording. Ok is another spelling of OK used by callers.
    /// </summary>
    public enum ERecordResult
    {
        OK = 0, Ok = OK,
        Error = 1,
        AccessError = 2,
        ErrorePath = 3,
        ErrorReadOnlyDevice = 4,
        NoLicense = 5,
        GraphNotStarted = 6,
    }
}
