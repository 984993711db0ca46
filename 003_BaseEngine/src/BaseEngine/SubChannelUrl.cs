/*
 * One node in a tree of sub-channel entries, with playback, record and download flags, bitrate and
 * video size. m_Level is its depth in a flat list, from which SubChannelsUrlCollection.MakeTree
 * fills m_Childs and m_Owner.
 */
using System.Collections.Generic;
using BaseTypes;
using BaseEngineCP;

namespace BaseEngine
{
	public class SubChannelUrl
	{
		public ushort m_ID;
		public string m_Caption;
		public string m_Url;
		public bool m_IsSupportedForPlayback;
		public bool m_IsRecordPossible;
		public bool m_IsDownloadPossible;
		public bool m_Is3D;
		public bool m_IsRadio;
		public bool m_bIsDefault;
		public int  m_BitrateBPS;
		public int  m_VideoWidth;
		public int  m_VideoHeight;
		public BaseTypes.EBandwidthAlias m_BandwidthAlias;
		public string m_TransportFormat; //m3u for playlist
		public string m_RecordExt;

		public int  m_Level;//0-zero level
		public ESubChannelUrlLinkType m_LinkType;
		public List<SubChannelUrl>  m_Childs;
		public SubChannelUrl        m_Owner;
		public int                  m_GuiTag;
		public BaseTypes.AdditionLink m_AdditionLink;
	}
}
