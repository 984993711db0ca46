namespace BaseEngine
{
    /// <summary>
    /// DiSEqC 1.2 positioner command passed to the engine as a number (StaticDevice.DoDiseqCommand);
    /// no command is named on this side.
    /// </summary>
    public enum EDiseq12PositionerCmd
    {
    }
}
