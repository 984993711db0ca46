namespace BaseTypes
{
    /// <summary>
    /// Aspect ratio X:Y, each part one byte, packed as X * 256 + Y (the engine's "rat");
    /// 0 is unknown.
    /// </summary>
    public struct Ratio
    {
        public ushort Value;

        public Ratio(ushort value)
        {
            Value = value;
        }

        public Ratio(int x, int y)
        {
            Value = (ushort)(((x & 0xFF) << 8) | (y & 0xFF));
        }

        public static Ratio Unknow()
        {
            return new Ratio(0);
        }

        public int X => Value >> 8;
        public int Y => Value & 0xFF;

        public override string ToString()
        {
            return X + ":" + Y;
        }
    }
}
