namespace BaseTypes
{
    /// <summary>
    /// DVB-S2 multistream and DVB-T2 PLP selection packed in one number for the engine ("s2e"):
    /// bits 0..7 input stream ID, bit 8 ID set, bit 9 automatic stream choice, bits 10..27 PLS
    /// code, bits 28..29 PLS type, bit 30 PLS set.
    /// </summary>
    public struct S2ExtParams
    {
        public uint Value;

        const uint IDCtlBit = 1u << 8;
        const uint AutoModeBit = 1u << 9;
        const uint PLSCtlBit = 1u << 30;

        public int MultiInputStreamID => (int)(Value & 0xFF);
        public bool MultiInputStreamIDCtl => (Value & IDCtlBit) != 0;
        public bool MultiInputStreamAutoMode => (Value & AutoModeBit) != 0;
        public int PLSCode => (int)((Value >> 10) & 0x3FFFF);
        public int PLSType => (int)((Value >> 28) & 0x3);
        public bool PLSCtl => (Value & PLSCtlBit) != 0;

        /// <summary>
        /// Stream selection on, stream ID left to the tuner.
        /// </summary>
        public static S2ExtParams GetAutoPlpValue()
        {
            return new S2ExtParams { Value = IDCtlBit | AutoModeBit };
        }
    }
}
