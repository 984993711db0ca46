using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NoPCL
{
    /// <summary>
    /// Handle of a file by its path. The file need not exist. After the streams opened through
    /// the handle are closed, callers call AfterCloseLastStream.
    /// </summary>
    public abstract class PclFile
    {
        public abstract bool IsExists();
        /// <summary>
        /// Does nothing when the file does not exist.
        /// </summary>
        public abstract void DeleteFile();
        /// <summary>
        /// Overwrites the destination.
        /// </summary>
        public abstract void CopyTo(PclFile dest);
        /// <summary>
        /// Overwrites the destination.
        /// </summary>
        public abstract void MoveTo(PclFile dest);
        /// <summary>
        /// 0 for a missing file.
        /// </summary>
        public abstract long GetFileSize();
        /// <summary>
        /// Local time of the last write.
        /// </summary>
        public abstract DateTime GetWriteDateTime();
        /// <summary>
        /// The full path.
        /// </summary>
        public abstract string GetLongFileName();
        /// <summary>
        /// The name with extension, without the folder.
        /// </summary>
        public abstract string GetShortFileName2();
        /// <summary>
        /// The full path where the platform has plain file paths, otherwise null.
        /// </summary>
        public abstract string onlyWin32GetFileName();

        public abstract Stream OpenExistsStreamForRead();
        /// <summary>
        /// Creates the file, or empties an existing one.
        /// </summary>
        public abstract Stream OpenOrCreateStreamForWrite();
        public abstract void AfterCloseLastStream();

        public string[] ReadAllLines()
        {
            return ReadAllLines(null);
        }

        /// <summary>
        /// A null encoding means UTF-8; a byte order mark in the file wins over the encoding.
        /// </summary>
        public string[] ReadAllLines(Encoding enc)
        {
            List<string> lines = new List<string>();
            using (Stream stm = OpenExistsStreamForRead())
            {
                using (StreamReader sr = new StreamReader(stm, enc ?? Encoding.UTF8, true))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                        lines.Add(line);
                }
            }
            AfterCloseLastStream();
            return lines.ToArray();
        }

        /// <summary>
        /// Writes in UTF-8 without a byte order mark.
        /// </summary>
        public void WriteAllLinesDef(string[] lines)
        {
            using (Stream stm = OpenOrCreateStreamForWrite())
            {
                using (StreamWriter sw = new StreamWriter(stm, new UTF8Encoding(false)))
                {
                    foreach (string line in lines)
                        sw.WriteLine(line);
                }
            }
            AfterCloseLastStream();
        }

        /// <summary>
        /// A null encoding means UTF-8 without a byte order mark.
        /// </summary>
        public void WriteAllTextEnc(string text, Encoding enc)
        {
            using (Stream stm = OpenOrCreateStreamForWrite())
            {
                using (StreamWriter sw = new StreamWriter(stm, enc ?? new UTF8Encoding(false)))
                {
                    sw.Write(text);
                }
            }
            AfterCloseLastStream();
        }

        public override string ToString()
        {
            return GetLongFileName() ?? "";
        }
    }
}
