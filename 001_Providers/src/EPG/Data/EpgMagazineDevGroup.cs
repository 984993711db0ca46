using System;
using System.Collections.Generic;
using System.IO;
using BaseTypes;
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
        /// <summary>
        /// Set when the guide of the group changed since it was last written.
        /// </summary>
        public volatile bool m_bChanged = false;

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

        /// <summary>
        /// The guide of the channel with the same ID (ChannelID.CompareIDes), or null.
        /// </summary>
        public EpgChannel FindChannel(ChannelID id)
        {
            lock (Channels)
            {
                foreach (EpgChannel ch in Channels)
                {
                    if (ch.OrigenalChannel != null && ch.OrigenalChannel.m_ID.CompareIDes(id) == 0)
                        return ch;
                }
            }
            return null;
        }

        /// <summary>
        /// Closes the data-file reader (before the files are rewritten); channels whose events are
        /// loaded do not need it any more.
        /// </summary>
        public void CloseDatReader()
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
        }

        public void Dispose()
        {
            CloseDatReader();
            foreach (EpgChannel ch in Channels)
                ch.Dispose();
        }
    }
}
