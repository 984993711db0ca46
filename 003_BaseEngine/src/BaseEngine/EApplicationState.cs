namespace BaseEngine
{
    /// <summary>
    /// Application life-cycle state handed on to the engine as a number
    /// (StaticEngine.OnChangeAppState); no state is named on this side.
    /// </summary>
    public enum EApplicationState
    {
    }
}
