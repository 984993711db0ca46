/*
 * Returns the first held engine whose current graph has the given graph's ID, skipping engines
 * with no graph, or null if none matches.
 */
using System;
using System.Collections.Generic;
using BaseEngine;
using BaseEngineCP;

namespace TALSALIA.Engines._GraphsAndEngines
{
	internal class UsedXtvEngines
	{
		List<IBaseEngine> _List = new List<IBaseEngine>();

		public IBaseEngine GetEngineForGraph(Graph gr)
		{
			foreach (IBaseEngine I in _List)
			{
				BaseXtvGraph2 graph = I.Engine_GetCurrentGraph();
				if (graph != null)
				if (graph.ID.Equals(gr.ID))
					return I;
			}
			return null;
		}
	}
}
