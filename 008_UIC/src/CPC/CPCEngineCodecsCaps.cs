namespace CPC
{
    /// <summary>
    /// What the engine the host runs can decode itself (ICpcOwnerApi.GetEngineCodecsCaps).
    /// </summary>
    [System.Flags]
    public enum CPCEngineCodecsCaps
    {
        None = 0,
        /// <summary>
        /// The engine's own codecs are there (its media codec list can be offered).
        /// </summary>
        MeldatraCodecs = 1
    }
}
