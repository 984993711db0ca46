namespace BaseEngine
{
    /// <summary>
    /// What a video render supports (IEnginePlatformApi.EnAPI_Video_GetRenderSupportedCaps).
    /// VRC_Supported is 1, so the default 0 claims no support.
    /// </summary>
    public enum EVideoRenderCaps
    {
        VRC_Supported = 1,
    }
}
