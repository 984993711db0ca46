/*
 * File helpers over PclFolder and PclFile: byte comparison, bulk deletion, recursive copying and
 * creating an XML reader. The copy methods return null on success and otherwise a text naming the
 * failed source and destination. CopyAllDirectrory stops at the first such text and passes it up
 * through the recursion. Most methods catch every exception instead of throwing.
 */
using NoPCL;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Tools
{
    public class MyFileFunctions
    {
        /// <summary>
        /// Returns true only when both files exist, have equal length and match byte for byte. Any
        /// exception while opening or reading gives false.
        /// </summary>
        public static bool CompareFiles(PclFile fname1, PclFile fname2)
        {
            try
            {
                if (!fname1.IsExists())
                    return false;
                if (!fname2.IsExists())
                    return false;
                using (Stream fs1 = fname1.OpenExistsStreamForRead())
                {
                    using (Stream fs2 = fname2.OpenExistsStreamForRead())
                    {
                        long l1 = fs1.Length;
                        if (l1 != fs2.Length)
                            return false;
                        for (long l = l1; l > 0; l--)
                        {
                            if (fs1.ReadByte() != fs2.ReadByte())
                                return false;
                        }
                    }
                    fname2.AfterCloseLastStream();
                }
                fname1.AfterCloseLastStream();
            }
            catch
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// The first failing deletion silently ends the loop, so later files may remain.
        /// </summary>
        public static void RemoveAllFilesInDirecotry(PclFolder path)
        {
            try
            {
                string[] files = path.GetShortFileNames("*.*");
                foreach (string fn0 in files)
                {
                    path.OpenFileInfo(fn0).DeleteFile();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Subfolders are copied first, depth first, each into a destination folder created on
        /// demand; then the files of the current folder are copied. With recursion false, only the
        /// files are copied.
        /// </summary>
        public static string CopyAllDirectrory(PclFolder sr, PclFolder dest, bool recursion)
        {
            if (recursion)
            {
                string[] dirsShort = sr.GetDirectoriesShortNames();
                foreach (string subname in dirsShort)
                {
                    if (subname != "." && subname != "..")
                    {
                        PclFolder destsub = dest.OpenOrCreateFolder(subname);
                        try
                        {
                            string si = CopyAllDirectrory(sr.OpenDirInfo(subname), destsub, recursion);
                            if (si != null)
                                return si;
                        }
                        catch
                        {
                            // An exception while opening or copying a subfolder is reported as the
                            // subfolder name and its destination, not as a file pair.
                            return subname + " to " + destsub;
                        }
                    }
                }
            }
            string[] files = sr.GetShortFileNames("*.*");
            foreach (string fn0 in files)
            {
                string s0 = SafeFileCopy(sr, dest, fn0, true);
                if (s0 != null)
                    return s0;
            }
            return null;

        }

        public static string SafeFileCopy(PclFolder sr, PclFolder dest, string fname, bool waitFinal)
        {
            PclFile sFile = sr.OpenFileInfo(fname);
            PclFile dFile = dest.OpenFileInfo(fname);
            try
            {
                // A source file that does not exist is skipped and counts as success.
                if (sFile.IsExists())
                {
                    if (waitFinal)
                    {
                        // With waitFinal, the copy is done by hand so both streams are closed and
                        // AfterCloseLastStream runs on each before returning. Otherwise
                        // PclFile.CopyTo does the work.
                        using (Stream dsDest = dFile.OpenOrCreateStreamForWrite())
                        {
                            using (Stream dsSrc = sFile.OpenExistsStreamForRead())
                            {
                                MyCopyTo(dsSrc, dsDest);
                            }
                            sFile.AfterCloseLastStream();
                        }
                        dFile.AfterCloseLastStream();
                    }
                    else
                    {
                        sFile.CopyTo(dFile);
                    }
                }
            }
            catch
            {
                return sFile.GetLongFileName() + " > " + dFile.GetLongFileName();
            }
            return null;
        }

        static void MyCopyTo(Stream input, Stream output)
        {
            // The buffer is the stream length capped at 0x40000 bytes (256 KiB). An empty input
            // gives a zero-length buffer, so the first Read returns 0 and nothing is written.
            byte[] buffer = new byte[Math.Min(input.Length, 0x40000)];
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }

        public static XmlReader CreateXmlReader(TextReader s)
        {
            XmlTextReader xt = new XmlTextReader(s);
            // With no resolver, external DTDs and entities referenced by the document are not
            // fetched.
            xt.XmlResolver = null;

            return xt;
        }

    }
}
