/*
 * Imports JTV-format TV listings, where each channel is an .ndx index file paired with a .pdt text
 * file of the same base name, taken either from a directory or from the entries of an Ionic zip
 * archive. Both ReadJTV overloads first settle on one text encoding for the whole set by sampling
 * the longest description of the first pair that yields a detectable encoding, starting from code
 * page 1251. They then decode every pair with that encoding through RawReadJTVList. Each pair with
 * at least one event becomes an ImportEpgChannel with a caption taken from the file name, sorted
 * events, generated durations and a running TransponderID that starts at 1. Failures inside the
 * per-pair loops are swallowed so that one broken pair does not stop the import, while failures
 * outside them set the error text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Compression;
using Ionic.Zip;
using System.IO;

using Tools;
using BaseTypes;
using ExchangeHub;

namespace EPG.Data
{
    /// <summary>
    /// Has no fields; every member is static and works only on the arguments it is given plus the
    /// shared task-manager log.
    /// </summary>
    class JtvImport
    {
        #region LOG

        /// <summary>
        /// Writes to the shared task-manager log with a "JtvImport:" prefix, and only while that
        /// log reports logging as enabled.
        /// </summary>
        static void Log(string s)
        {
            if (TaskManager._m.m_Log.IsLogEnabled)
            {
                TaskManager._m.m_Log.WriteLine("JtvImport:" + s);
            }
        }

        #endregion // LOG

        /// <summary>
        /// Проверяет существует ли папка и содержит ли она эпг файлы
        /// </summary>
        /// <param name="path">путь к папке с эпг</param>
        /// <returns>true если папка содержит epg файлы</returns>
        public static bool IsGoodDirectory(String path)
        {
            // Needs at least one .ndx and at least one .pdt in the folder, which need not have
            // matching names; a missing folder or any I/O error, such as denied access, gives
            // false.
            try
            {
                if (Directory.Exists(path))
                {
                    if (Directory.GetFiles(path, "*.ndx").Length > 0)
                    {
                        if (Directory.GetFiles(path, "*.pdt").Length > 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Collects the two zip entries of one channel while the sorted entry names are scanned;
        /// Name is the shared base name without extension, and a pair is complete only once both
        /// Ndx and Pdt are set.
        /// </summary>
        private class FilePair
        {
            public ZipEntry Ndx = null;
            public ZipEntry Pdt = null;
            public String Name = null;
        }

        /// <summary>
        /// Получает название канала из имени файла
        /// </summary>
        private static string GetCaptionByName(string fname)
        {
            // For example, "First_Channel.ndx" becomes "First Channel"; a zip pair name that is
            // already stripped still loses any part after its last dot, so "Ch.1" becomes "Ch".
            fname = Path.GetFileNameWithoutExtension(fname);
            return fname.Replace("_", " ");
        }

        /// <summary>
        /// Читает католог jtv файлов
        /// </summary>
        /// <param name="path">путь к каталогу</param>
        /// <param name="pd">интерфейс прогресса</param>
        /// <returns></returns>
        public static List<ImportEpgChannel> ReadJTV(string path, IProgressDisplay pd, ref string error)
        {
            List<ImportEpgChannel> result = new List<ImportEpgChannel>();

            try
            {
                // Only .ndx files are listed and the matching .pdt is located later by name, so an
                // .ndx without a .pdt yields no events and no channel.
                string[] ndxFiles = Directory.GetFiles(path, "*.ndx");
                if (ndxFiles == null || ndxFiles.Length==0)
                    return result;

                // One progress step covers encoding detection and one more covers each .ndx file.
                if (pd != null)
                    pd.IProgressDisplay_Init(ndxFiles.Length + 1);

                // Used when detection finds nothing, and also handed to the detector as its
                // fallback.
                System.Text.Encoding enc = Encodings.GetEncoding(1251);

                // Stops at the first file whose sample gives an encoding, and that single encoding
                // is then used for every file in the folder.
                foreach(string fname in ndxFiles)
                {
                    Encoding e = DetectEncodingByLargesString(fname, enc);
                    if (e != null)
                    {
                        enc = e;
                        break;
                    }
                }

                if (pd != null)
                    pd.IProgressDisplay_Inc();

                // Numbers go only to channels that produced events, so they stay consecutive from
                // 1 even when files are skipped.
                ulong number = 1;
                foreach (string ndxFile in ndxFiles)
                {
                    try
                    {
                        // A missing .pdt or an unreadable file gives an empty list rather than an
                        // exception, and in that case no channel is created.
                        List<EpgEvent> events = RawReadJTVList(ndxFile, enc);

                        if (events != null && events.Count > 0)
                        {
                            ImportEpgChannel channel = new ImportEpgChannel();
                            channel.Caption = GetCaptionByName(ndxFile);
                            channel.AddAndSortList(events);
                            channel.ChannelID.m_TransponderID = number ++;
                            // Runs only after the channel already holds its sorted events.
                            channel.GenerationOfDuration();

                            result.Add(channel);
                        }
                    }
                    catch {}

                    // Progress advances even when a file failed, so the bar still reaches the
                    // total set at Init.
                    if (pd != null)
                        pd.IProgressDisplay_Inc();
                }
            }
            catch (Exception ex)
            {
                // Only errors outside the per-file loop end up here, such as failing to list the
                // directory; the channels built so far are still returned.
                Log("JTV reading error!"+ex.Message);
                error = "JTV reading error!";
            }
            
            return result;
        }
        
        /// <summary>
        /// Читает католог jtv файлов
        /// </summary>
        /// <param name="zip">zip файл</param>
        /// <param name="pd">интерфейс прогресса</param>
        /// <returns></returns>
        public static List<ImportEpgChannel> ReadJTV(Ionic.Zip.ZipFile zip, IProgressDisplay pd, ref string error)
        {
            List<ImportEpgChannel> result = new List<ImportEpgChannel>();

            try
            {
                // Maps each entry name to its entry; when a name occurs twice, the last entry
                // wins.
                Dictionary<string, ZipEntry> files = new Dictionary<string, ZipEntry>();
                foreach (ZipEntry file in zip.Entries)
                {
                    files[file.FileName] = file;
                }

                List<string> keys = new List<string>();
                keys.AddRange(files.Keys);
                // Sorting places "X.ndx" and "X.pdt" next to each other, which lets the single
                // pass below pair them.
                keys.Sort();


                FilePair pair = new FilePair();
                List<FilePair> jtvFilePairList = new List<FilePair>();

                // Trace: the sorted names A.ndx, A.pdt, B.ndx, C.ndx, C.pdt give the pairs A and
                // C. B.ndx starts pair B, C.ndx has a different name so B is logged as a conflict
                // and dropped, and C.pdt then completes C. Entries with other extensions are
                // passed over without resetting the pair.
                foreach (string fname in keys)
                {
                    string name = Path.GetFileNameWithoutExtension(fname);
                    // Only the extension is lower-cased; base names are compared case-sensitively,
                    // so "A.ndx" and "a.pdt" do not pair, and directory parts are ignored by
                    // GetFileNameWithoutExtension.
                    string ext = CfgString.ToLower(Path.GetExtension(fname));
                    if (ext == ".ndx")
                    {
                        if (pair.Name == null)
                            pair.Name = name;
                        else
                            if (pair.Name != name)
                            {
                                Log("JTV reading conflict " + name + " " + pair.Name);
                                pair = new FilePair();
                                pair.Name = name;
                            }

                        pair.Ndx = files[fname];
                    }

                    if (ext == ".pdt")
                    {
                        if (pair.Name == null)
                            pair.Name = name;
                        else
                            if (pair.Name != name)
                            {
                                Log("JTV reading conflict " + name + " " + pair.Name);
                                pair = new FilePair();
                                pair.Name = name;
                            }

                        pair.Pdt = files[fname];
                    }

                    // A finished pair is stored and a fresh one is started for the next names.
                    if (pair.Ndx != null && pair.Pdt!=null)
                    {
                        jtvFilePairList.Add(pair);
                        pair = new FilePair();
                    }
                }

                // With no complete pair the result is empty and progress is never initialized.
                if (jtvFilePairList.Count==0)
                    return result;

                if (pd != null)
                    pd.IProgressDisplay_Init(jtvFilePairList.Count + 1);


                System.Text.Encoding enc = Encodings.GetEncoding(1251); // по умолчанию

                // Each pair is extracted into memory for sampling; any exception ends detection
                // and keeps the current encoding instead of failing the import.
                try
                {
                    foreach (FilePair p in jtvFilePairList)
                    {
                        using (MemoryStream msNdx = new MemoryStream((int)p.Ndx.UncompressedSize))
                        {
                            p.Ndx.Extract(msNdx);
                            // Extract leaves the stream positioned at its end, so it is rewound
                            // before the reader starts at offset 0.
                            msNdx.Position = 0;

                            using (MemoryStream msPgt = new MemoryStream((int)p.Pdt.UncompressedSize))
                            {
                                p.Pdt.Extract(msPgt);
                                msPgt.Position = 0;

                                Encoding e = DetectEncodingByLargesString(msPgt, msNdx, enc);
                                if (e != null)
                                {
                                    enc = e;
                                    // The first pair that yields an encoding decides it for the
                                    // whole archive.
                                    break;
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                if (pd != null)
                    pd.IProgressDisplay_Inc();

                ulong number = 1;
                foreach (FilePair p in jtvFilePairList)
                {
                    try
                    {
                        // Each pair is extracted again here because the detection streams have
                        // already been disposed.
                        using (MemoryStream msNdx = new MemoryStream((int)p.Ndx.UncompressedSize))
                        {
                            p.Ndx.Extract(msNdx);
                            msNdx.Position = 0;

                            using (MemoryStream msPgt = new MemoryStream((int)p.Pdt.UncompressedSize))
                            {
                                p.Pdt.Extract(msPgt);
                                msPgt.Position = 0;

                                // p.Name is passed only so that the log line can name the channel.
                                List<EpgEvent> events = RawReadJTVList(msPgt, msNdx, enc, p.Name);

                                if (events != null && events.Count > 0)
                                {
                                    ImportEpgChannel channel = new ImportEpgChannel();
                                    channel.Caption = GetCaptionByName(p.Name);
                                    channel.AddAndSortList(events);
                                    // Numbers are assigned only to pairs that produced events,
                                    // starting at 1.
                                    channel.ChannelID.m_TransponderID = number++;
                                    channel.GenerationOfDuration();

                                    result.Add(channel);
                                }
                            }
                        }
                    }
                    catch {}

                    // Progress advances even for a pair that failed.
                    if (pd != null)
                        pd.IProgressDisplay_Inc();
                }
            }
            catch (Exception ex)
            {
                // Only errors outside the per-pair loop, such as reading the entry list, end up
                // here; the channels built so far are still returned.
                Log("JTV reading error!" + ex.Message);
                error = "JTV reading error!";
            }
            
            return result;
        }

        /// <summary>
        /// 1) Обрабатывается pdt файл размером меньше 100000 байт
        /// 2) Читаем NDX фаил
        /// 3) Определяем длину самого длинного описания среди всех программ в pdt фаиле
        /// 4) если длина >= 50 то дальше
        /// 5) Если кодировка ANSI то Encoding(1251) стоит по умолчанию в JtvImport.ReadJTV
        /// 6) Функция BackApi.Win_GetBytesArrayEncoding детектирует кодировку массива байт
        /// </summary>
        private static System.Text.Encoding DetectEncodingByLargesString(System.IO.Stream fsPdt, System.IO.Stream fsNdx, Encoding defEncoding)
        {
            System.IO.BinaryReader brPdt;
            System.IO.BinaryReader brNdx;
            long MaxDescrPos;
            int MaxDescrLenPdt;
            Encoding enc=null;

            try
            {
                // A .pdt of 100000 bytes or more is not sampled and null is returned, which is the
                // same size cap that RawReadJTVList applies.
                if (fsPdt.Length < 100000)
                {
                    // These readers are used only for integer reads, so their encoding does not
                    // matter; they are not disposed, which leaves the streams open for the caller.
                    brPdt = new System.IO.BinaryReader(fsPdt, System.Text.Encoding.Default);
                    brNdx = new System.IO.BinaryReader(fsNdx, System.Text.Encoding.Default);
                    long len = fsPdt.Length;

                    {
                        MaxDescrPos = 0;
                        MaxDescrLenPdt = 0;

                        // The .ndx begins with a 16-bit record count, and each 12-byte record
                        // holds a 16-bit value, a 64-bit start time and a 16-bit offset into the
                        // .pdt.
                        UInt16 Count = brNdx.ReadUInt16();

                        for (int j = 0; j < Count; j++)
                        {
                            UInt16 Chid = brNdx.ReadUInt16();
                            Int64 StartTime = brNdx.ReadInt64();
                            UInt16 DescrPos = brNdx.ReadUInt16();

                            // At each offset the .pdt holds a 16-bit byte length followed by that
                            // many text bytes.
                            fsPdt.Position = DescrPos;
                            UInt16 DescrLenPdt = brPdt.ReadUInt16();

                            // Keeps the longest description above 50 bytes whose prefix and bytes
                            // lie inside the file; for example, in a 1000-byte .pdt a record at
                            // offset 900 claiming 120 bytes needs 1022 bytes and is skipped.
                            if (DescrLenPdt + DescrPos + 2 <= len && // для проверки
                                DescrLenPdt > 50 && DescrLenPdt > MaxDescrLenPdt) // количества символов
                            {
                                MaxDescrLenPdt = DescrLenPdt;
                                MaxDescrPos = DescrPos;
                            }
                        }
                    }

                    // Zero means that no record qualified, so null is returned and the caller goes
                    // on to the next file.
                    if (MaxDescrLenPdt >= 50)
                    {
                        // Skips the 2-byte length prefix to land on the text itself.
                        fsPdt.Position = MaxDescrPos + 2;

                        try
                        {
                            Byte[] bytes = brPdt.ReadBytes(MaxDescrLenPdt);
                            // The bytes of the longest text are handed to the platform detector,
                            // with defEncoding as its fallback.
                            enc = PEMain.st.BackApi.Win_GetBytesArrayEncoding(bytes, defEncoding);
                        }
                        catch
                        {
                            Log("DetectEncodingByLargesString excep!. Format Error!");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Reading past the end of a short .ndx lands here and yields null.
                Log("DetectEncodingByLargesString excep!" + e.Message);
            }

            return enc;
        }

        private static System.Text.Encoding DetectEncodingByLargesString(String NdxFileName, Encoding defEncoding)
        {
            // Returns null when either file is missing, so ReadJTV goes on to the next .ndx.
            if (!File.Exists(NdxFileName)) return null;

            // The .pdt path is the .ndx path with its last three characters replaced, so
            // "epg\News.ndx" becomes "epg\News.pdt".
            string PdtFileName = NdxFileName.Substring(0, NdxFileName.Length - 3) + "pdt";
            if (!File.Exists(PdtFileName)) return null;

            Encoding enc = null;

            try
            {
                 // Both files are opened read-only with shared read access and are closed once
                 // detection returns.
                 using (System.IO.FileStream fsPdt = new System.IO.FileStream(PdtFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                 using (System.IO.FileStream fsNdx = new System.IO.FileStream(NdxFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                        enc = JtvImport.DetectEncodingByLargesString(fsPdt, fsNdx, defEncoding);
            }
            catch (Exception e)
            {
                Log("DetectEncodingByLargesString excep!" + e.Message);
            }

            return enc;
        }

        /// <summary>
        /// Читает programm epg из потоков данных
        /// </summary>
        /// <param name="fsPdt">поток данных pdt</param>
        /// <param name="fsNdx">поток данных fsNdx</param>
        /// <param name="enc">кодировка; обычно инициализируется DetectEncodingByLargesString</param>
        /// <param name="name">имя потока данных для записи в лог</param>
        /// <returns></returns>
        private static List<EpgEvent> RawReadJTVList(System.IO.Stream fsPdt, System.IO.Stream fsNdx, Encoding enc, String name)
        {
            List<EpgEvent> result = new List<EpgEvent>();

            System.IO.BinaryReader brPdt = null;
            System.IO.BinaryReader brNdx = null;

            // The text of every event is stored under the default language ID.
            uint lID = LanguageID.Default().UIntValue;

            try
            {
                // A .pdt of 100000 bytes or more gives an empty list.
                if (fsPdt.Length < 100000)
                {
                    // These readers are used only for integer reads, and the text is decoded with
                    // enc below; they are not disposed, so the streams stay with the caller.
                    brPdt = new System.IO.BinaryReader(fsPdt);
                    brNdx = new System.IO.BinaryReader(fsNdx);
                    long len = fsPdt.Length;

                    {
                        // Count records are read; if the .ndx ends early, the read exception is
                        // logged below and the events read so far are returned.
                        UInt16 Count = brNdx.ReadUInt16();

                        for (int j = 0; j < Count; j++)
                        {
                            UInt16 Chid = brNdx.ReadUInt16(); // это не нужно
                            Int64 StartTime = brNdx.ReadInt64();
                            UInt16 DescrPos = brNdx.ReadUInt16();

                            fsPdt.Position = DescrPos;
                            UInt16 DescrLenPdt = brPdt.ReadUInt16();

                            // A record whose description would run past the end of the .pdt is
                            // skipped rather than treated as fatal.
                            if (DescrLenPdt + DescrPos + 2 <= len) // для проверки
                            {
                                string text = null;
                                try
                                {
                                    Byte[] bytes = brPdt.ReadBytes(DescrLenPdt);
                                    text = enc.GetString(bytes);
                                }
                                catch
                                {
                                    Log("RawReadJTVList excep!. Format Error!");
                                    // A decode failure discards every event read so far and stops,
                                    // so the channel ends up with no events at all.
                                    result.Clear();
                                    break;
                                }

                                EpgEvent evnt = new EpgEvent();

                                // The whole description becomes the title, and the description
                                // part is left empty.
                                var ept = new EpgEventText(text, string.Empty);
                                evnt.Strings.Add(lID, ept);
                                // FromFileTimeUtc reads the 64-bit FILETIME, the result is
                                // relabelled as local time and then converted to UTC; for example,
                                // on a machine at UTC+3 a stored 20:00 becomes 17:00 UTC.
                                evnt.UtcTime = DateTime.SpecifyKind(DateTime.FromFileTimeUtc(StartTime), DateTimeKind.Local).ToUniversalTime();

                                result.Add(evnt);
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Log("RawReadJTVList excep!" + e.Message);
            }

            // The count is logged only when a log exists and is enabled.
            if (TaskManager._m.m_Log != null && TaskManager._m.m_Log.IsLogEnabled) {
                Log(string.Format("Imported {0} items from {1}", result.Count, name));
            }

            return result;
        }

        /// <summary>
        /// Загружает программу передач из одного ndx pdt файла
        /// </summary>
        private static List<EpgEvent> RawReadJTVList(String NdxFileName, Encoding enc)
        {
            List<EpgEvent> result = new List<EpgEvent>();

            // Always returns a list, never null; a missing .ndx or .pdt gives an empty one.
            if (!File.Exists(NdxFileName)) return result;

            string PdtFileName = NdxFileName.Substring(0, NdxFileName.Length - 3) + "pdt";
            if (!File.Exists(PdtFileName)) return result;

            uint lID = LanguageID.Default().UIntValue;

            try
            {
                 using (System.IO.FileStream fsPdt = new System.IO.FileStream(PdtFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                 using (System.IO.FileStream fsNdx = new System.IO.FileStream(NdxFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                 {
                     // The full .ndx path serves as the name in the log line.
                     result = RawReadJTVList(fsPdt, fsNdx, enc, NdxFileName);
                 }
            }
            catch (Exception e)
            {
                // A failure to open either file is logged, and the empty list is returned.
                Log("RawReadJTVList excep!" + e.Message);
            }

            return result;
        }
    }
}
