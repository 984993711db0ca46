namespace BaseEngineCP
{
    /// <summary>
    /// Custom build mode the engine is started with (EngineInitParams.CustomMode); passed to the
    /// engine as a number.
    /// </summary>
    public enum ECustomMode
    {
        None, Velrenor, Evlano, Elravik
    };
}
