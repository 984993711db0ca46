namespace NoPCL
{
    /// <summary>
    /// Handle of a folder by its path. The folder need not exist; an empty handle has no path.
    /// </summary>
    public abstract class PclFolder
    {
        /// <summary>
        /// The full path, or "" for an empty handle.
        /// </summary>
        public abstract string GetPath();
        public abstract bool DirectoryExists();

        public abstract bool FileExists(string shortName);
        /// <summary>
        /// Does nothing when the file does not exist.
        /// </summary>
        public abstract void DeleteFile(string shortName);
        /// <summary>
        /// Names of the files matching the mask, without the folder; empty when the folder does
        /// not exist.
        /// </summary>
        public abstract string[] GetShortFileNames(string mask);
        /// <summary>
        /// Names of the subfolders; empty when the folder does not exist.
        /// </summary>
        public abstract string[] GetDirectoriesShortNames();

        public abstract PclFile OpenFileInfo(string shortName);
        /// <summary>
        /// The subfolder need not exist.
        /// </summary>
        public abstract PclFolder OpenDirInfo(string shortName);
        /// <summary>
        /// Creates the subfolder, and this folder, when missing.
        /// </summary>
        public abstract PclFolder OpenOrCreateFolder(string shortName);

        public override string ToString()
        {
            return GetPath();
        }
    }
}
