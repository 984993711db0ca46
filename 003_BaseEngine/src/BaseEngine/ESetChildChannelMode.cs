namespace BaseEngine
{
    /// <summary>
    /// How IEnginePlatformApi.EnAPI_SetChannel applies a channel: Normal tunes it,
    /// UpdateChannelParams only changes the parameters of the channel already playing, and
    /// Ott_LocalDash tunes a channel copy whose URL an OTT provider has just fetched.
    /// </summary>
    public enum ESetChildChannelMode
    {
        Normal = 0,
        UpdateChannelParams = 1,
        Ott_LocalDash = 2,
    }
}
