/*
 * Plain result of Graph.GetRecordPossibility: record and download flags, clip URL and extension.
 */
namespace BaseEngine
{
	public class RecordPossibility
	{
		public bool   m_bIsRecodingNow;
		public bool   m_bPossibleRecord;
		public bool   m_bPossibleDownload;
		public string m_ClipUrl;
		public string m_ClipExt;
	}
}
