using BaseEngine;

namespace BaseEngineCP
{
    /// <summary>
    /// A playback graph of an engine (BaseXtvEngine.Engine_GetCurrentGraph).
    /// </summary>
    public class BaseXtvGraph2 : Graph
    {
        public BaseXtvGraph2(GraphID id)
            : base(id)
        {
        }

        /// <summary>
        /// The raw graph number used by the engine API.
        /// </summary>
        public int GetID()
        {
            return ID.UnsafeID;
        }
    }
}
