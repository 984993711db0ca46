namespace BaseEngine.DeviceInfo
{
    /// <summary>
    /// Run state of a device as the engine reports it in the device list.
    /// </summary>
    public enum EState
    {
        None = 0,
        NotStarted = 1,
        Started = 2,
    }
}
