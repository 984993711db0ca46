using System;

namespace BaseEngine.DeviceInfo
{
    /// <summary>
    /// Capability bits of a device module as the engine reports them (DeviceInfo.m_Caps); the
    /// engine sends them as a number, no bit is named on this side.
    /// </summary>
    [Flags]
    public enum ECaps
    {
        None = 0
    }
}
