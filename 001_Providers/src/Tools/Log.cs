using System;
using System.IO;
using NoPCL;

namespace Tools
{
    /// <summary>
    /// Appends text lines to a file in a folder. A disabled log, or one whose folder has no
    /// path, writes nothing. Writes from several threads are serialized, and a failing write is
    /// dropped.
    /// </summary>
    public class Log
    {
        /// <summary>
        /// Whether logs are switched on for the application; the host sets it, and new logs are
        /// created with it.
        /// </summary>
        public static bool bEnabledLogs = false;

        string m_FileName = null;
        bool m_bEnabled;
        object m_Lock = new object();

        public Log(PclFolder folder, string fileName, bool enabled)
        {
            m_bEnabled = enabled;
            if (folder != null)
            {
                string path = folder.OpenFileInfo(fileName).GetLongFileName();
                if (!string.IsNullOrEmpty(path))
                    m_FileName = path;
            }
        }

        public bool IsLogEnabled
        {
            get { return m_bEnabled && m_FileName != null; }
        }

        public void Write(string s)
        {
            if (!IsLogEnabled)
                return;
            lock (m_Lock)
            {
                try
                {
                    string dir = Path.GetDirectoryName(m_FileName);
                    if (!string.IsNullOrEmpty(dir))
                        Directory.CreateDirectory(dir);
                    using (FileStream fs = new FileStream(m_FileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    {
                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            sw.Write(s);
                        }
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        public virtual void WriteLine(string s)
        {
            Write(s + "\r\n");
        }
    }
}
