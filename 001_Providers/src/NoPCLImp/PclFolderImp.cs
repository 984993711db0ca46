/*
 * Wraps one directory path for the platform-neutral folder API. Child builds every file and
 * subfolder path from the folder path and yields null for an empty handle. The PclFileImp and
 * PclFolderImp constructors turn that null into empty handles, so queries on them return false or
 * empty results instead of throwing.
 */
using System;
using System.IO;
using NoPCL;

namespace NoPCLImp
{
    /// <summary>
    /// PclFolder over System.IO. A null or empty path makes an empty handle, whose files and
    /// subfolders are empty handles too.
    /// </summary>
    public class PclFolderImp : PclFolder
    {
        string m_Path;

        public PclFolderImp(string path)
        {
            m_Path = string.IsNullOrEmpty(path) ? null : path;
        }

        string Child(string shortName)
        {
            return m_Path == null ? null : Path.Combine(m_Path, shortName);
        }

        public override string GetPath()
        {
            return m_Path ?? "";
        }

        public override bool DirectoryExists()
        {
            return m_Path != null && Directory.Exists(m_Path);
        }

        public override bool FileExists(string shortName)
        {
            return m_Path != null && File.Exists(Child(shortName));
        }

        public override void DeleteFile(string shortName)
        {
            if (FileExists(shortName))
                File.Delete(Child(shortName));
        }

        public override string[] GetShortFileNames(string mask)
        {
            if (!DirectoryExists())
                return new string[0];
            // mask is a Directory.GetFiles search pattern such as *.tree; the full paths are cut
            // down to short names.
            string[] files = Directory.GetFiles(m_Path, mask);
            for (int i = 0; i < files.Length; i++)
                files[i] = Path.GetFileName(files[i]);
            // Sorted without regard to case, so the listing order is the same on every run and
            // every file system.
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            return files;
        }

        public override string[] GetDirectoriesShortNames()
        {
            // A missing folder gives an empty array, not an exception.
            if (!DirectoryExists())
                return new string[0];
            string[] dirs = Directory.GetDirectories(m_Path);
            for (int i = 0; i < dirs.Length; i++)
                dirs[i] = Path.GetFileName(dirs[i]);
            Array.Sort(dirs, StringComparer.OrdinalIgnoreCase);
            return dirs;
        }

        public override PclFile OpenFileInfo(string shortName)
        {
            return new PclFileImp(Child(shortName));
        }

        public override PclFolder OpenDirInfo(string shortName)
        {
            return new PclFolderImp(Child(shortName));
        }

        public override PclFolder OpenOrCreateFolder(string shortName)
        {
            // CreateDirectory also creates missing parent folders and does nothing when the folder
            // exists; an empty handle creates nothing and returns an empty handle.
            PclFolderImp sub = new PclFolderImp(Child(shortName));
            if (sub.m_Path != null)
                Directory.CreateDirectory(sub.m_Path);
            return sub;
        }
    }
}
