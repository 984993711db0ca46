using CPC;

namespace UIC
{
    /// <summary>
    /// Sample texts shown instead of the user's channels in screenshot or demo mode
    /// (GlobalUI.bScreenShortModeOrDemoVideoMode).
    /// </summary>
    public static class ScreenShotSamples
    {
        public static string GetChannelName(int index)
        {
            return Loc.GetString("Sample channel") + " " + index.ToString();
        }

        public static string GetFolderName()
        {
            return Loc.GetString("Sample folder");
        }
    }
}
