namespace BaseEngineCP
{
    /// <summary>
    /// A playback engine as the graph bookkeeping sees it.
    /// </summary>
    public interface IBaseEngine
    {
        /// <summary>
        /// Might return null.
        /// </summary>
        BaseXtvGraph2 Engine_GetCurrentGraph();
    }
}
