/*
 * State of one recording: times, file name and size, free disk space, finish command and owning
 * RecordProcessID.
 */
namespace BaseEngine
{
	public class RecordStatus
	{
		public System.DateTime m_UtcStartTime;
		public long    m_FreeOnDisk;
		public long    m_FileSize;
		public string  m_FileName;
		public System.DateTime m_UtcFinishTime;
		public int     m_FinishCommand;
		public bool    m_bPossibleForRename;
		public RecordProcessID  m_RecordProcessID;
	}
}
