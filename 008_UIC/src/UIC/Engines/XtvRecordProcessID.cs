using UIC.Engines.ProgEngine;
using BaseEngine;

namespace UIC.Engines
{
	/// <summary>
	/// Record handle for a graph; a missing graph is passed to the engine as ID 0.
	/// </summary>
	public class XtvRecordProcessID : RecordProcessID
	{
		public XtvRecordProcessID(CPC.Engines.BaseXtvGraph graph, int recordID = 0) : base(new GraphID(graph == null ? 0 : graph.GetID()), recordID)
		{
			_GraphOrNull = graph;
			m_RecordID = recordID;
		}

		/// <summary>
		/// Any two handles count as the same, because only one recording runs at a time.
		/// </summary>
		public override bool IsSame(RecordProcessID v)
		{
			return true;	// only one record each time
		}

		public override BaseEngine.RecordStatus GetStatus()
		{
			RecordStatus res = EnginePlatformApi.g_DefaultEnginePlatformApi.GetRecordState(_GraphOrNull == null ? 0 : _GraphOrNull.GetID(), m_RecordID);
			return res;
		}

		public override bool Stop()
		{
			EnginePlatformApi.g_DefaultEnginePlatformApi.EnAPI_Record_ThStop(_GraphOrNull == null?0:_GraphOrNull.GetID(), m_RecordID);
			return true;
		}
		/// <summary>
		/// The engine's ID of the recording; 0 stands for whatever the graph records.
		/// </summary>
		readonly int m_RecordID = 0;
		readonly CPC.Engines.BaseXtvGraph _GraphOrNull;
	}
}
