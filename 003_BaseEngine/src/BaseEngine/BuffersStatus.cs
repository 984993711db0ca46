/*
 * Describes buffer state as a three-level tree of plain fields. The outer object holds one entry
 * per transponder source, each entry lists its open channels, and each open channel lists its
 * record files. Every level carries its own start time and usage or size figures, so a reader
 * takes figures from the level it needs. No method here fills or reads the data.
 */
using BaseTypes;
using System;
using System.Collections.Generic;

namespace BaseEngine
{
    public class BuffersStatus
    {
        public class TranponderBufferStatus
        {
            public long m_TransponderDeviceID;
            public int m_BufferUsage10000;
            public Int64 m_TimeShiftBufferSize; //actual cache size in Bytes
            public int m_BufferingSizeInKBytes;
            public DateTime m_UtcStartTime;
            public int m_CacheSize; //in frames
            public int m_CacheUsage100;
            public int m_CacheErrors;
            public Channel m_TransponserParams;//Transponder params only for bda demodulators
            public class RecordFileInfo
            {
                public RecordProcessID m_RecordCursorID;
                public DateTime m_UtcStartTime;
                public string m_FileName;
                public Int64 m_Size;
            }
            public class OpenChannel
            {
                public GraphID m_GraphID;
                public int m_SID;
                public List<RecordFileInfo> m_RecordInfos;
                public int m_BufferUsage10000;
                public DateTime m_UtcStartTime; //for IP client
            }
            /// <summary>
            /// The class creates no lists itself, so this and the other list fields stay null until
            /// the producer fills them, and readers should check for null.
            /// </summary>
            public List<OpenChannel> m_OpenChannels;
        }

        public bool m_bPerChannelMode;
        public bool m_bIsSyncRecord;
        public int m_CurrentTransponder;
        public List<TranponderBufferStatus> m_Transponders;//for every tranponder: tuners and ip sources
    }
}
