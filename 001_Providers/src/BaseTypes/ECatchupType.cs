namespace BaseTypes
{
    /// <summary>
    /// Archive (catch-up) request API of a channel; the engine takes the number ("cat").
    /// </summary>
    public enum ECatchupType
    {
        TypeNone = 0, cu_unavailable = TypeNone,
        TypeUtcArchive = 1,
        TypePlanetaTC = 2,
        TypeXCISDTransweb = 3,
        TypeXtreamCodes = 4,
        TypeFlussonic = 5,
        TypeFlussonicTs = 6,
    }
}
