using NoPCL;

namespace ProgDvbCommon.Registration
{
    /// <summary>
    /// The activation file the engine keeps in the data folder after an activation.
    /// </summary>
    public static class ActivationBinKeyAccess
    {
        public const string FILE_NAME = "Activation.bin";

        static PclFile File
        {
            get { return CPC.Helpers.MyFolders.GetDataPath().OpenFileInfo(FILE_NAME); }
        }

        public static bool IsKeyExists()
        {
            return File.IsExists();
        }

        /// <summary>
        /// Removes the activation (the app must restart); false when there was none or it could
        /// not be deleted.
        /// </summary>
        public static bool DeleteKey()
        {
            PclFile f = File;
            if (!f.IsExists())
                return false;
            try
            {
                f.DeleteFile();
                return !f.IsExists();
            }
            catch (System.Exception e)
            {
                UILog.Log("DeleteKey: " + e.Message);
                return false;
            }
        }
    }
}
