namespace BaseTypes
{
    /// <summary>
    /// 3D layout of a channel's video; the engine gives the other values as numbers.
    /// </summary>
    public enum E3DFormat
    {
        None = 0,
    }
}
