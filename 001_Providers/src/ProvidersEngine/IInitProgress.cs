namespace ProvidersEngine
{
    /// <summary>
    /// Start-up progress display; called after each larger step of ProvidersEngineInterface.Init.
    /// </summary>
    public interface IInitProgress
    {
        void InitProgress_AfterStep();
    }
}
