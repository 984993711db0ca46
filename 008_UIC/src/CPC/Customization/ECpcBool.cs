namespace CPC.Customization
{
    /// <summary>
    /// Switches of the engines layer an edition may set (CpcEnginesBaseCustom.GetDefault_BoolValue).
    /// </summary>
    public enum ECpcBool
    {
        /// <summary>
        /// Picture in picture uses the platform's PIP window where it has one.
        /// </summary>
        UsePipWindowOnAndroidIfPossible
    }
}
