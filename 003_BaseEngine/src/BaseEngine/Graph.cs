/*
 * Wraps one engine graph, identified by the GraphID in m_ID, and forwards each operation to the
 * global platform API with that ID. String replies go through g_StringToEngineBaseConvertor into
 * typed objects, while pointer-sized replies are read as integers, flags or GCHandles. Starting a
 * recording yields a RecordProcessID that later status and stop calls use. Several virtual members
 * return fixed defaults (empty stream lists, MinValue, false) that derived graph types can
 * override, and some static members act on the current graph, every graph or the audio processor
 * instead of m_ID.
 */
namespace BaseEngine
{
	public class Graph
	{
		protected GraphID m_ID;
		
		public Graph(GraphID id)
		{
			m_ID = id;
		}

		public GraphID ID => m_ID;

		public bool Select()
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_Select(ID);
		}

		public bool Close()
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_Close(ID);
		}
		
		public static void CloseAllGraphs()
		{
			// Passes GraphID.ForAllGraphs() instead of an instance ID, so it needs no Graph
			// object.
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_Close(GraphID.ForAllGraphs());
		}

		public virtual bool Pause()
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_Pause(ID);
		}

		public virtual bool IsPaused()
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_IsPaused(ID);
		}

		public virtual BaseTypes.Channel GetCurrentChannel()
		{
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_GetChannel(ID);
			return BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.String2Channel(js);
		}


		public MediaChannelStatus GetMediaChannelStatus()
		{
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_ThGetState((uint)ID.UnsafeID, BaseEngineCP.IEnginePlatformApi.EStateMode.MediaChannelStatus);
			return BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.JniToMediaChannelStatus(js);
		}

		/// <summary>
		/// The base implementation always returns DateTime.MinValue; derived types can override it.
		/// </summary>
		public virtual System.DateTime GetUtcStartChannelTime()
		{
			return System.DateTime.MinValue;;
		}




		public RecordPossibility GetRecordPossibility()
		{
			// Any exception from the engine call or the parse is caught and reported as null, so
			// callers must check for null.
			try
			{
				string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Record_GetPossibility(ID);;
				return BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.String2RecordPossibility(js);
			}
			catch
			{
				return null;
			}
		}

		public RecordProcessID StartRecord(string name, out string resultFileName, ref ERecordResult rr, bool isManual, System.DateTime utcEndOfClip = new System.DateTime(), int finalAction = 0)
		{
			// Outputs start at failure values, so a null engine reply returns null with rr left as
			// Error and an empty file name.
			RecordProcessID id = null;
			resultFileName    = "";
			rr                = ERecordResult.Error;

			// A default utcEndOfClip (Ticks 0) sends -1; otherwise the remaining seconds are sent
			// truncated, e.g. an end 90.7 s from now sends 90, and an end already past sends a
			// negative number.
			int DeltaSec = utcEndOfClip.Ticks == 0 ? -1 : ((int)(utcEndOfClip - System.DateTime.UtcNow).TotalSeconds);
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Record_ThStart(ID, name, isManual, DeltaSec, finalAction);
			if (js != null)
			{
				// The reply is matched against accesserror in any letter case; every other
				// non-null reply counts as success.
				if (js.ToLower() == "accesserror")
				{
					rr = ERecordResult.AccessError;
				}
				else
				{
					rr = ERecordResult.OK;
					// A success reply is read as recordID||fileName, e.g. 12||clip.ts gives record
					// 12 and file clip.ts; sep > 0 needs a non-empty ID part, and without it rr
					// stays OK while null is returned.
					int sep = js.IndexOf("||");
					if (sep > 0)
					{
						resultFileName = js.Substring(sep + 2);
						// A non-numeric ID part leaves recordID at 0, since the TryParse result is
						// not checked.
						int.TryParse(js.Substring(0, sep), out int recordID);
						id = new RecordProcessID(ID, recordID);
					}
				}
			}
			return id;
		}

		public RecordProcessID IsAnyRecordingInGraph()
		{
			try
			{
				// The engine packs the record ID into the pointer value; IntPtr.Zero means no
				// recording in this graph.
				System.IntPtr iptr = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_GetObject(ID, BaseEngineCP.IEnginePlatformApi.EObjectType.AnyRecordID);
				if (iptr == System.IntPtr.Zero)
					return null;
				int recordID = (int)iptr;
				return new RecordProcessID(ID, recordID);
			}
			catch
			{
				return null;
			}
		}

		public RecordProcessID GetManualRecordProcessID()
		{
			// Same encoding as IsAnyRecordingInGraph but for the manual recording, and with no
			// exception guard, so engine errors reach the caller.
			System.IntPtr v = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_GetObject(ID, BaseEngineCP.IEnginePlatformApi.EObjectType.ManualRecordID);
			if (v == System.IntPtr.Zero)
				return null;

			int recordID = (int)v;
			return new RecordProcessID(ID, recordID);
		}



		public BaseTypes.DeviceID GetDeviceID()
		{
			System.IntPtr v = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_GetObject(ID, BaseEngineCP.IEnginePlatformApi.EObjectType.DeviceID);
			// The pointer value is narrowed to int and reinterpreted as uint to build the
			// DeviceID; zero is not treated specially.
			return new BaseTypes.DeviceID((uint)(int)v);
		}


		public void SetSourfaceOfParentWnd(System.IntPtr v, string debugStr)
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_SetSurfaceOrParentWnd(m_ID, new BaseEngineCP.MySurfaceWrapper(v, false), debugStr);
		}

		public void Video_MoveWindow(int x, int y, int w, int h, bool needToForeground)
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_Video_MoveWindow(m_ID, x, y, w, h, needToForeground);
		}

		public bool IsVideoWindowPressent()
		{
			// Any non-zero pointer counts as a present video window.
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_GetObject(ID, BaseEngineCP.IEnginePlatformApi.EObjectType.IsVideoWindowPresentTmp) != System.IntPtr.Zero;
		}

		public virtual int VideoWindow_GetZoom()
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Video_GetParam(ID, BaseEngineCP.IEnginePlatformApi.EVideoParamID.Zoom);
		}

		public virtual void VideoWindow_SetZoom2(int v)
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Video_SetParam(ID, BaseEngineCP.IEnginePlatformApi.EVideoParamID.Zoom, v);
		}

		public virtual BaseTypes.Ratio VideoWindow_GetRatio()
		{
			// The engine's integer is narrowed to ushort before building the Ratio, so only its
			// low 16 bits are kept.
			return new BaseTypes.Ratio((ushort)BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Video_GetParam(ID, BaseEngineCP.IEnginePlatformApi.EVideoParamID.Ratio));
		}

		public virtual void VideoWindow_SetRatio(BaseTypes.Ratio r)
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Video_SetParam(ID, BaseEngineCP.IEnginePlatformApi.EVideoParamID.Ratio, r.Value);
		}


		public virtual BaseTypes.ELetterBox VideoWindow_GetLetterBox()
		{
			// The raw integer is cast to the enum without a range check, so values outside the
			// enum pass through unchanged.
			return (BaseTypes.ELetterBox)BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Video_GetParam(ID, BaseEngineCP.IEnginePlatformApi.EVideoParamID.LetterBox);
		}

		public virtual void VideoWindow_SetLetterBox(BaseTypes.ELetterBox lb)
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Video_SetParam(ID, BaseEngineCP.IEnginePlatformApi.EVideoParamID.LetterBox, (int)lb);
		}

		public virtual BaseTypes.E3DFormat VideoWindow_Get3DFormat()
		{
			return (BaseTypes.E3DFormat)BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Video_GetParam(ID, BaseEngineCP.IEnginePlatformApi.EVideoParamID.Format3D);
		}

		public virtual void VideoWindow_Set3DFormat(BaseTypes.E3DFormat lb)
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Video_SetParam(ID, BaseEngineCP.IEnginePlatformApi.EVideoParamID.Format3D, (int)lb);
		}

		public virtual void ParentControlDialogMode(bool en)
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Video_SetParam(ID, BaseEngineCP.IEnginePlatformApi.EVideoParamID.ParentControlDialogMode, en ? 1 : 0);
		}

		/// <summary>
		/// Static and bound to GraphID.Current(), so parallax follows whichever graph is current
		/// rather than any Graph instance.
		/// </summary>
		public static int GetParallax()
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Video_GetParam(GraphID.Current(), BaseEngineCP.IEnginePlatformApi.EVideoParamID.Parallax);
		}
		public static void SetParallax(int v)
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Video_SetParam(GraphID.Current(), BaseEngineCP.IEnginePlatformApi.EVideoParamID.Parallax, v);
		}

		public virtual MediaProperties GetMediaProperties(bool isShort)
		{
			// Queries the current graph through CurrentGraph, not m_ID, so on a non-current
			// instance it describes a different graph.
			return CurrentGraph.GetMediaProperties(isShort);
		}

		public string CreateScreenShot(string fname)
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_CreateScreenShot(ID, fname);
		}


		public object GetTag()
		{
			System.IntPtr iptr = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_GetObject(ID, BaseEngineCP.IEnginePlatformApi.EObjectType.Tag);
			// A non-zero pointer is taken to be a GCHandle made by SetTag and turned back into the
			// object it refers to; zero gives null.
			return iptr == System.IntPtr.Zero ? null : ((System.Runtime.InteropServices.GCHandle) iptr).Target;
		}

		public void SetTag(object v)
		{
			// Each call allocates a new GCHandle, which keeps v reachable while the engine holds
			// only the pointer.
			System.Runtime.InteropServices.GCHandle gch = System.Runtime.InteropServices.GCHandle.Alloc(v);
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_SetObject(ID, BaseEngineCP.IEnginePlatformApi.EObjectType.Tag, (System.IntPtr)gch);
		}

		public virtual bool Scanner_UpdateCurrentChannelFromPlayTimePmtTable()
		{
			return false;
		}

		public SubChannelsUrlCollection GetSubChannels()
		{
			// Uses the raw UnsafeID rather than the GraphID object.
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_GetSubChannels(m_ID.UnsafeID);
			return BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.String2SubChannels(js);
		}

		public void UpdateChannelParameters(BaseTypes.Channel ch)
		{
			string s = BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.Channel2String(ch);
			bool res;
			// The serialized channel is re-sent in UpdateChannelParams mode with the remaining
			// arguments null or zero; the out result is not returned to the caller.
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_SetChannel(ID, s, null, null, 0, ESetChildChannelMode.UpdateChannelParams, 0, 0, out res);
		}


		public virtual bool NavChangePosition(System.TimeSpan delta_time, int generation)
		{
			// The offset is sent as whole seconds truncated toward zero, e.g. -1.9 s becomes -1.
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_ChangePosition(m_ID, (int)delta_time.TotalSeconds, generation);
		}

		public static void ApParams_SetBands(int master, int[] b)
		{
			// b must hold at least ten values; only b[0] to b[9] are sent, and a shorter array
			// throws IndexOutOfRangeException.
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_AP_Equalizer_SetBands(master, b[0], b[1], b[2], b[3], b[4], b[5], b[6], b[7], b[8], b[9]);
		}


		public static void ApParams_SetSettings(bool enabled, bool agcEnabled, int agcPeriudMS, bool agcFirstPeriud)
		{
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_AP_SetSettings(enabled, agcEnabled, agcPeriudMS, agcFirstPeriud);
		}

		public static bool ApSpecterEnable(bool en)
		{
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_AP_Specter_Enable(en);
		}

		public static int[] ApSpecterGetValues(int count, int max)
		{
			string js = BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_AP_Specter_GetValues(count, max);
			// A null engine reply yields null instead of an array; count also goes to the parser.
			if (js == null)
				return null;
			return BaseEngineCP.IEnginePlatformApi.g_StringToEngineBaseConvertor.String2SpecterValues(js, count);
		}


		//       Subtitles and audio tabs
		public virtual System.Collections.Generic.List<BaseEngineCP.StreamItem> Graph_GetAudioStreams(out int current)
		{
			// Base graphs report no streams: an empty list with current set to -1.
			current = -1;
			System.Collections.Generic.List<BaseEngineCP.StreamItem> li = new System.Collections.Generic.List<BaseEngineCP.StreamItem>();
			return li;
		}

		public virtual System.Collections.Generic.List<BaseEngineCP.StreamItem> Graph_GetSubtitles(out int current)
		{
			current = -1;
			System.Collections.Generic.List<BaseEngineCP.StreamItem> li = new System.Collections.Generic.List<BaseEngineCP.StreamItem>();
			return li;
		}

		public virtual bool Graph_SetSubtitlesTrack(BaseEngineCP.StreamItem item)
		{
			// A null item switches subtitles off.
			if (item == null)
				return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_SetSubtitles(false, 0, false);

			// Subtype 1 selects by the stream's channel number, any other subtype by its PID, and
			// the third argument tells the engine which one was sent.
			bool ch = (item.LngStream.m_SubType == 1);
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_SetSubtitles(true, ch ? item.LngStream.GetChannelNumber() : item.LngStream.m_Pid, ch);
		}

		public virtual bool Graph_SetAudioTrack(BaseEngineCP.StreamItem item)
		{
			// A null item changes nothing and returns false; otherwise the stream type and PID go
			// to the engine for this graph.
			if (item == null) return false;
			return BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_SetAudioPid(ID, (int)item.LngStream.m_StreamType, item.LngStream.m_Pid);
		}


		public virtual void Graph_SetVolume(float volume, float volumeLine)
		{
			// volumeLine is scaled by 100 and truncated, e.g. 0.755 gives 75.
			BaseEngineCP.IEnginePlatformApi.g_EnginePlatformApi.EnAPI_SetVolume_loc((int)(volumeLine * 100f));
		}




	}
}
