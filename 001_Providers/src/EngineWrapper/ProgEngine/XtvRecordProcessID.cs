/*
 * Wraps one recording, named by a graph and a record ID, and passes status queries and stop
 * requests to the default engine platform API; a null graph is sent to that API as graph ID 0.
 */
namespace EngineWrapper.ProgEngine
{
   public class XtvRecordProcessID : BaseEngine.RecordProcessID
    {
        /// <summary>
        /// A null graph is accepted: the base gets an invalid graph ID and the field stays null.
        /// </summary>
        public XtvRecordProcessID(BaseEngineCP.BaseXtvGraph2 graph, int recordID = 0) : base(graph == null ? BaseEngine.GraphID.Invalid() : graph.ID, recordID)
        {
            _GraphOrNull = graph;
            m_RecordID = recordID;
        }

        public override bool IsSame(BaseEngine.RecordProcessID v)
        {
            return true;
        }
        public override BaseEngine.RecordStatus GetStatus()
        {
            BaseEngine.RecordStatus s = EnginePlatformApiTALSALIAImp.g_DefaultEnginePlatformApi.GetRecordState(_GraphOrNull == null ? 0 : _GraphOrNull.GetID(), m_RecordID);
            return s;
        }

        public override bool Stop()
        {
           
            // Returns true without checking the result of the stop call.
            EnginePlatformApiTALSALIAImp.g_DefaultEnginePlatformApi.OsWrapper.EnAPI_Record_ThStop(_GraphOrNull == null ? 0 : _GraphOrNull.GetID(),m_RecordID);
            return true;
        }
        private BaseEngineCP.BaseXtvGraph2 _GraphOrNull;
        int m_RecordID = 0;
    }
}
