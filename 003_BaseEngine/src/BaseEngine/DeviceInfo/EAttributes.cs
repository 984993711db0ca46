namespace BaseEngine.DeviceInfo
{
    /// <summary>
    /// Device attribute the engine is asked about (StaticDevice.StaticCheckAttributes), passed as
    /// a number; no attribute is named on this side.
    /// </summary>
    public enum EAttributes
    {
    }
}
