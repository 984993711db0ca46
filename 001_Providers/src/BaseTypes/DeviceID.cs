namespace BaseTypes
{
    /// <summary>
    /// Device a channel or provider belongs to, packed in one number the engine uses as is
    /// ("dev", hex). Bit 31 marks a network (virtual) device; bits 16..30 hold SubID, for a network
    /// device the kind of source, so all lists of one kind share a net base; bits 0..15 hold
    /// DllID, for a network device the list within its kind (0 is the kind itself).
    /// </summary>
    public struct DeviceID
    {
        public const uint NetDeviceFlag = 0x80000000;

        public uint All;

        public DeviceID(uint all)
        {
            All = all;
        }

        public static DeviceID Empty()
        {
            return new DeviceID(0);
        }

        public bool IsEmpty()
        {
            return All == 0;
        }

        public ushort DllID => (ushort)(All & 0xFFFF);
        public int SubID => (int)((All >> 16) & 0x7FFF);
        public bool IsNetDevice => (All & NetDeviceFlag) != 0;

        /// <summary>
        /// The kind a network device belongs to (list 0 of the same kind); other devices return
        /// themselves.
        /// </summary>
        public DeviceID GetNetBaseDeviceID()
        {
            return IsNetDevice ? new DeviceID(All & 0xFFFF0000) : this;
        }

        /// <summary>
        /// True when both are network devices of the same kind.
        /// </summary>
        public bool IsSameNetBase(DeviceID d)
        {
            return IsNetDevice && d.IsNetDevice && SubID == d.SubID;
        }

        public int Compare(DeviceID d)
        {
            return All.CompareTo(d.All);
        }

        public override string ToString()
        {
            return All.ToString("X8");
        }
    }
}
