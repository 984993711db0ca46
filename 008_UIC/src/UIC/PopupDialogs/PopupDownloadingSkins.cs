/*
 * Downloads the skin pack archive into the skin folder, unpacks it there and deletes the archive.
 * The constructor sets the source and target. The inherited download flow calls Install, which
 * extracts on a background task and then marshals the popup close back to the UI thread.
 * ExtractZip refuses any entry whose resolved path would land outside the skin folder, and it logs
 * such entries.
 */
using System;
using System.Text;

using System.Threading.Tasks;


using UIC.UIElemetModels;
using CPC;

using ExchangeHub;

namespace UIC.PopupDialogs
{
    class PopupDownloadingSkins : PopupDownloadingInstaller
    {
        public PopupDownloadingSkins(DialogParams p) : base(p)
        {
            _Url = "http://download.skins-vendor.example/skins/ftv/SkinsPack.zip";
            // The archive is saved in the same folder it is extracted into.
            _FileName = GetDownloadPath().OpenFileInfo("SkinsPack.zip");
        }
        public override string GetCaption()
        {
            return Loc.GetString("Downloading") + " SkinsPack.zip";
        }
        public override string GetOKButtomCaptionOrNull()
        {
            return null;
        }

        public override void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
        {
            base.InitElemets(state, cr, owner);
        }

        protected override NoPCL.PclFolder GetDownloadPath()
        {
            // A new folder object is built on every call; ExtractZip asks for it once per entry.
            return new NoPCLImp.PclFolderImp(CPC.Managers.SkinManager.g_SkinFolder);  
        }

        protected override void Install()
        {

            // Extraction runs off the UI thread. The archive is deleted whether or not ExtractZip
            // succeeded, and the popup then closes on the UI thread.
            System.Threading.Tasks.Task.Run(() =>
            {
                ExtractZip();
                _FileName.DeleteFile();
                CpcApi.Owner.Threads_UIRun(_PopupOwner.IPopupPopupUIElemetsContextOwner_Close);
            });
        }
        
        private bool ExtractZip()
        {
            bool bResult = false;
            try
            {
                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(_FileName.GetLongFileName()))
                {

                    foreach (Ionic.Zip.ZipEntry zipEntry in zip.Entries)
                    {
                        string downloadPath = GetDownloadPath().GetPath();
                        try
                        {
                            // Entries such as "../x" or absolute paths are skipped before
                            // extraction.
                            if (!IsInsideFolder(downloadPath, zipEntry.FileName))
                            {
                                ExchangeHub.TaskManager._m.m_Log.WriteLine("Skin Downloader: Skipped entry outside skin folder: " + zipEntry.FileName);
                                continue;
                            }
                            // Files that already exist in the skin folder are replaced without a
                            // prompt.
                            zipEntry.Extract(downloadPath, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently); // overwrite == true
                        }
                        catch
                        {
                        }
                    }
                    // True once the loop completes, even if single entries failed, because their
                    // exceptions are swallowed above.
                    bResult = true;
                }
            }
            catch (Exception exc)
            {
                ExchangeHub.TaskManager._m.m_Log.WriteLine("Skin Downloader: Extract error! " + exc.Message);
            }

            return bResult;
        }

        private static bool IsInsideFolder(string baseFolder, string entryName)
        {
            // An empty base folder is treated as the current directory.
            string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // The trailing separator stops "/skins" from matching a sibling such as
            // "/skins2/a.png".
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()))
                root += System.IO.Path.DirectorySeparatorChar;
            // GetFullPath collapses "..": root "/data/skins/" with "../x.txt" gives "/data/x.txt",
            // which fails the prefix test. An absolute entry name replaces the root in Combine, so
            // it passes only if it lies inside the root.
            string target = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, entryName));
            // The comparison is ordinal, so it is case-sensitive.
            return target.StartsWith(root, StringComparison.Ordinal);
        }
    }
}
