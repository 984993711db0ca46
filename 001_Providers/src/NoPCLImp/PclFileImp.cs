/*
 * Wraps one file path for the platform-neutral file API. Existence and size checks return false or
 * 0 for an empty handle or a missing file. Operations that need a real path go through CheckedPath
 * and throw IOException. Streams opened here are recorded in m_Streams until AfterCloseLastStream
 * flushes and disposes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NoPCL;

namespace NoPCLImp
{
    /// <summary>
    /// PclFile over System.IO. A null path makes an empty handle: it never exists and cannot be
    /// opened. Streams opened through the handle are tracked, and AfterCloseLastStream closes
    /// any that the caller left open.
    /// </summary>
    public class PclFileImp : PclFile
    {
        string m_Path;
        List<Stream> m_Streams = new List<Stream>();

        public PclFileImp(string path)
        {
            // An empty string is stored as null, so both give the same empty handle.
            m_Path = string.IsNullOrEmpty(path) ? null : path;
        }

        string CheckedPath()
        {
            if (m_Path == null)
                throw new IOException("The file has no path.");
            return m_Path;
        }

        public override bool IsExists()
        {
            return m_Path != null && File.Exists(m_Path);
        }

        public override void DeleteFile()
        {
            if (IsExists())
                File.Delete(m_Path);
        }

        public override void CopyTo(PclFile dest)
        {
            File.Copy(CheckedPath(), dest.GetLongFileName(), true);
        }

        public override void MoveTo(PclFile dest)
        {
            // An existing destination is overwritten, which lets SaveTree replace the tree file
            // with its temporary copy.
            File.Move(CheckedPath(), dest.GetLongFileName(), true);
        }

        public override long GetFileSize()
        {
            if (!IsExists())
                return 0;
            // A missing file reports size 0, the same as an existing empty file.
            return new FileInfo(m_Path).Length;
        }

        public override DateTime GetWriteDateTime()
        {
            // Returns local time; callers that need UTC convert it.
            return File.GetLastWriteTime(CheckedPath());
        }

        public override string GetLongFileName()
        {
            // Returns null for an empty handle, while GetShortFileName2 returns an empty string.
            return m_Path;
        }

        public override string GetShortFileName2()
        {
            return m_Path == null ? "" : Path.GetFileName(m_Path);
        }

        public override string onlyWin32GetFileName()
        {
            return m_Path;
        }

        public override Stream OpenExistsStreamForRead()
        {
            return Track(new FileStream(CheckedPath(), FileMode.Open, FileAccess.Read, FileShare.Read));
        }

        public override Stream OpenOrCreateStreamForWrite()
        {
            // FileMode.Create truncates an existing file, and FileShare.Read lets others read it
            // while it is written.
            return Track(new FileStream(CheckedPath(), FileMode.Create, FileAccess.Write, FileShare.Read));
        }

        Stream Track(Stream stm)
        {
            lock (m_Streams)
            {
                m_Streams.Add(stm);
            }
            return stm;
        }

        public override void AfterCloseLastStream()
        {
            List<Stream> streams;
            lock (m_Streams)
            {
                // The list is copied and cleared under the lock, and the streams are closed
                // outside it, so a slow flush does not block new opens.
                streams = new List<Stream>(m_Streams);
                m_Streams.Clear();
            }
            foreach (Stream stm in streams)
            {
                try
                {
                    FileStream fs = stm as FileStream;
                    // Writable file streams are flushed through to disk before disposal; a stream
                    // its caller already disposed is passed over through the caught exception.
                    if (fs != null && fs.CanWrite)
                        fs.Flush(true);
                    stm.Dispose();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }
    }
}
