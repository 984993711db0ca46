/*
 * Identifies one recording by its graph and engine record ID, and sends status and stop calls for
 * it to the platform API. IsAnyRecording checks every graph at once.
 */
namespace BaseEngine
{
	public class RecordProcessID
	{
		protected GraphID _GraphID;
        protected int _RecordID;

        public RecordProcessID(GraphID graphID, int recordID)
        {
            _GraphID = graphID;
            _RecordID = recordID;
        }

        public int GetID()
        {
            return _RecordID;
        }

        public GraphID GetGraphID()
        {
	        return _GraphID;
        }

        public virtual bool IsSame(RecordProcessID id)
		{
            // Compares record IDs only and ignores the graph; a null argument throws
            // NullReferenceException.
            return  this._RecordID == id._RecordID;
		}

		public virtual RecordStatus GetStatus()
		{
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Record_GetState(_GraphID, _RecordID);
			// Passes itself to the parser so the returned status can refer back to this ID.
			return BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.String2RecordStatus(js, this);
		}

		public virtual bool Stop()
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Record_ThStop(_GraphID, _RecordID); 
			// Returns true whatever the engine does.
			return true;
		}


		public static bool IsAnyRecording()
		{
			BaseEngineCP.IEnginePlatformApi jn = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi;
			// An unset platform API gives false instead of throwing.
			if (jn == null)
			{
				return false;
			}

			try
			{
				return jn.EnAPI_Graph_GetObject(GraphID.ForAllGraphs(), BaseEngineCP.IEnginePlatformApi.EObjectType.AnyRecordID) != System.IntPtr.Zero;
			}
			catch
			{
				return false;
			}
		}


	}
}
