/*
 * Keeps four tuning fields in one 32-bit number; every property reads or writes only its own bit
 * range through Get and Set.
 */
namespace BaseTypes
{
    /// <summary>
    /// Modulation, FEC, pilot and roll-off packed in one number for the engine ("dvb", "mod"):
    /// bits 0..7 modulation, 8..15 FEC, 16..19 pilot, 20..23 roll-off.
    /// </summary>
    public struct DvbModulationPack
    {
        public uint Value;

        uint Get(int shift, uint mask)
        {
            return (Value >> shift) & mask;
        }

        void Set(int shift, uint mask, uint v)
        {
            // The field's old bits are cleared before the new value is ORed in, so the other
            // fields stay as they were. A value too wide for the field is cut to fit: Pilot set to
            // 0x12 stores 0x2 in bits 16..19, and roll-off is unchanged.
            Value = (Value & ~(mask << shift)) | ((v & mask) << shift);
        }

        public EModulationValues Modulation
        {
            get { return (EModulationValues)Get(0, 0xFF); }
            set { Set(0, 0xFF, (uint)value); }
        }

        public EFecValues FEC
        {
            get { return (EFecValues)Get(8, 0xFF); }
            set { Set(8, 0xFF, (uint)value); }
        }

        public EPilotValues Pilot
        {
            get { return (EPilotValues)Get(16, 0xF); }
            set { Set(16, 0xF, (uint)value); }
        }

        public ERollOffValues RollOff
        {
            get { return (ERollOffValues)Get(20, 0xF); }
            set { Set(20, 0xF, (uint)value); }
        }
    }
}
