/*
 * Tells whether a video panel mode shows EPG: true only for the EPG normal grid, the EPG TV grid
 * and the EPG list.
 */
using System;
using System.Timers;

using Tools;
using DateTime = System.DateTime;
using BaseTypes;

using EPG;
using CPC;
using ProvidersEngine;


namespace CPC.UI {
	public class VideoPanelMode {
		public static bool IsEpgPanel(EVideoPanelMode m) {
			return m == EVideoPanelMode.EPG_GridNormal ||
								m == EVideoPanelMode.EPG_GridTV ||
								m == EVideoPanelMode.EPG_List;
		}
	}
}
