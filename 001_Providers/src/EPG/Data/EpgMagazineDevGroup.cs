using System;
using System.Collections.Generic;
using System.IO;
using NoPCL;

namespace EPG.Data
{
    /// <summary>
    /// The stored guide of one device: a data file with the event blocks of its channels and an
    /// index file with the offset of each block (see EpgChannel.SaveChannel / Load2). Channels load
    /// their events lazily through the shared data-file reader, under a lock on this object.
    /// </summary>
    public class EpgMagazineDevGroup : IDisposable
    {
        public uint DevID;
        /// <summary>
        /// Events that ended before this time are not loaded (now minus the store period when the
        /// group was opened).
        /// </summary>
        public DateTime _utcLoadFromTime;
        public List<EpgChannel> Channels = new List<EpgChannel>();

        private PclFile m_DatFile;
        private PclFile m_IndexFile;
        private BinaryReader m_DatReader = null;

        public EpgMagazineDevGroup(uint devID, PclFile datFile, PclFile indexFile)
        {
            DevID = devID;
            m_DatFile = datFile;
            m_IndexFile = indexFile;
            _utcLoadFromTime = DateTime.UtcNow - EpgDataStorage.BaseStorePeriod;
        }

        public PclFile DatFile => m_DatFile;
        public PclFile IndexFile => m_IndexFile;

        /// <summary>
        /// Reader over the data file, opened on first use and kept open until Dispose.
        /// </summary>
        public BinaryReader GetDatBinaryReader()
        {
            lock (this)
            {
                if (m_DatReader == null)
                    m_DatReader = new BinaryReader(m_DatFile.OpenExistsStreamForRead());
                return m_DatReader;
            }
        }

        public void Dispose()
        {
            lock (this)
            {
                if (m_DatReader != null)
                {
                    m_DatReader.Dispose();
                    m_DatReader = null;
                    m_DatFile.AfterCloseLastStream();
                }
            }
            foreach (EpgChannel ch in Channels)
                ch.Dispose();
        }
    }
}
