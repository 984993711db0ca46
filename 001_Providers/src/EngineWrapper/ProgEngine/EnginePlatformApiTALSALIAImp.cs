using BaseEngine;
using BaseEngineCP;

namespace EngineWrapper.ProgEngine
{
    /// <summary>
    /// Record state and stop by raw graph and record numbers, over the platform engine API
    /// (IEnginePlatformApi.g_EnginePlatformApi).
    /// </summary>
    public class EnginePlatformApiTALSALIAImp
    {
        /// <summary>
        /// The raw engine calls that take plain numbers.
        /// </summary>
        public class OsApi
        {
            public void EnAPI_Record_ThStop(int graphID, int recordID)
            {
                IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Record_ThStop(new GraphID(graphID), recordID);
            }

            public string EnAPI_Record_GetState(int graphID, int recordID)
            {
                return IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Record_GetState(new GraphID(graphID), recordID);
            }
        }

        public static EnginePlatformApiTALSALIAImp g_DefaultEnginePlatformApi = new EnginePlatformApiTALSALIAImp();

        private OsApi m_OsWrapper = new OsApi();

        public OsApi OsWrapper => m_OsWrapper;

        public RecordStatus GetRecordState(int graphID, int recordID)
        {
            string js = m_OsWrapper.EnAPI_Record_GetState(graphID, recordID);
            return IEnginePlatformApi.g_StringToEngineBaseConvertor.String2RecordStatus(js, new RecordProcessID(new GraphID(graphID), recordID));
        }
    }
}
