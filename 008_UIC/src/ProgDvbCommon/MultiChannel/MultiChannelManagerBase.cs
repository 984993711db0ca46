using BaseEngine;

namespace ProgDvbCommon.MultiChannel
{
    /// <summary>
    /// The graphs of the engine (one per played or recorded channel).
    /// </summary>
    public class MultiChannelManagerBase
    {
        public static MultiChannelManagerBase g_MultiChannelManagerBase = new MultiChannelManagerBase();

        /// <summary>
        /// The description of that graph (its channel and caption); null when the engine has none.
        /// </summary>
        public GraphDescription GetGraphDescription(GraphID id)
        {
            UIC.Engines.ProgEngine.EnginePlatformApi api = UIC.Engines.ProgEngine.EnginePlatformApi.g_DefaultEnginePlatformApi;
            if (api == null)
                return null;
            GraphDescriptionList l = api.EnAPI_GraphsGetList();
            if (l == null || l.m_List == null)
                return null;
            foreach (GraphDescription d in l.m_List)
            {
                if (d != null && d.m_GraphID.UnsafeID == (id.IsCurrent ? l.m_CurrentGraph.UnsafeID : id.UnsafeID))
                    return d;
            }
            return null;
        }
    }
}
