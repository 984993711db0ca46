/*
 * Finds a skin folder that depends on the platform, lists the skin files in it by caption, and
 * imports a skin file together with the folder of the same base name that sits next to it.
 * GetSkinsList and ImportSkin both use the cached g_SkinFolder path, so a skin imported by
 * ImportSkin appears in the next GetSkinsList under its file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CPC.Customization;
using CPC.Helpers;

namespace CPC.Managers
{
    public class SkinManager
    {
        public static bool g_bSkinMode = false;
        private static string g___SkinFolder = ""; 
        public static string g_SkinFolder
        {
            get
            {
                // The path is worked out once and then cached. If no case matches the platform,
                // the cache stays empty, so the switch runs again on every read and an empty
                // string is returned.
                if (String.IsNullOrEmpty(g___SkinFolder))
                {
                    switch (GlobalUI.CpcPlatform)
                    {
                        case ECpcPlatform.Window:
                            g___SkinFolder = MyFolders.GetApplicationPath().OpenDirInfo("Skins").GetPath();
                            break;
                            
                        case ECpcPlatform.Android:
                            g___SkinFolder = MyFolders.GetDataPath().OpenDirInfo("Skins").GetPath();
                            break;

                        case ECpcPlatform.iOS:
                           g___SkinFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Skins");
                            break;
                    }
                }
                return g___SkinFolder;
            }
        }

        public static Dictionary<string, string> GetSkinsList()
        {
            var l = new Dictionary<string, string>();
            // The empty key stands for "no skin". It is added first, so the list is never empty,
            // even when the folder is missing or reading fails.
            l.Add("", Loc.GetString("None"));
            try
            {
                if (Directory.Exists(g_SkinFolder))
                {
                    string[] r = Directory.GetFiles(g_SkinFolder, "*.progtvskin");
                    foreach (string s in r)
                    {
                        try
                        {
                            // Errors are caught per file, so one unreadable file does not drop the
                            // rest.
                            string[] q = File.ReadAllLines(s);
                            foreach (string w in q)
                            {
                                // Only key=value lines with a non-empty key count. For "#caption =
                                // Dark" the trimmed key is "#caption" and the file name maps to
                                // "Dark". Files without such a line are left out, and a later
                                // #caption line overwrites an earlier one.
                                int i = w.IndexOf('=');
                                if(i > 0)
                                {
                                    if(w.Substring(0, i).Trim() == "#caption")
                                    {
                                        l[Path.GetFileName(s)] = w.Substring(i + 1).Trim();
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            return l;
        }

        public static bool ImportSkin(string srFile)
        {
            try
            {
                var skinsFolder = g_SkinFolder;
                if(!Directory.Exists(skinsFolder))
                {
                    Directory.CreateDirectory(skinsFolder);
                }
                var dest = Path.Combine(skinsFolder, Path.GetFileName(srFile));
                File.Copy(srFile, dest, true);

                // For a source ending in Dark.progtvskin, the files of the sibling Dark folder are
                // copied into Skins/Dark.
                string folder1 = Path.Combine(Path.GetDirectoryName(srFile), Path.GetFileNameWithoutExtension(srFile));
                string folder = Path.Combine(skinsFolder, Path.GetFileNameWithoutExtension(dest));
                // Only top-level files are cleared from the target and only top-level files are
                // copied from the source; subfolders are left alone.
                if(Directory.Exists(folder))
                {
                    foreach(var file in Directory.GetFiles(folder))
                    {
                        File.Delete(file);
                    }
                }
                else
                {
                    Directory.CreateDirectory(folder);
                }

                foreach(var file in Directory.GetFiles(folder1))
                {
                    var dest1 = Path.Combine(folder, Path.GetFileName(file));
                    File.Copy(file, dest1, true);
                }

            }
            catch
            {
                // Any exception returns false, including a missing companion folder. Steps already
                // done, such as the copied skin file and the emptied or created target folder, are
                // not undone.
                return false;
            }
            return true;
        }
    }

}
