using BaseTypes;

namespace Tools
{
    /// <summary>
    /// Where the logos of the channels come from: the user's logos folder, the logos the
    /// providers give (by URL, downloaded into the logos folder).
    /// </summary>
    public class ChannelLogosManager
    {
        /// <summary>
        /// The user's own logos win over the providers' ones.
        /// </summary>
        public static bool bUserLogosMostPriority = false;

        static string _UserLogosPath = "";

        /// <summary>
        /// Sets the user's logos folder ("" for none).
        /// </summary>
        public void SetPath(string path)
        {
            _UserLogosPath = path ?? "";
            AfterChangeLogoFolder();
        }

        public static string UserLogosPath
        {
            get { return _UserLogosPath; }
        }

        /// <summary>
        /// The logo folder or priority changed: the lists show their logos again.
        /// </summary>
        public static void AfterChangeLogoFolder()
        {
            // FILL: callers UIElemetModels/Folder/EnterLogosPath.cs:37, UIElemetModels/CheckBox/
            // UserLogosMostPriority.cs:26, SetPath. Drop the cached logo look-ups (the channel list
            // keeps one per channel) and make the channel list views load the logos again
            // (ChList.ChannelList._m.OnLogoUpdate for the channels / m_UiChannelTree.TotalRecreate).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// The channel has a logo: a file in the user's folder (by caption) or a provider's logo
        /// URL.
        /// </summary>
        public static bool IsChannelHaveLinkToLogo(Channel ch)
        {
            if (ch == null)
                return false;
            if (!string.IsNullOrEmpty(ch.m_LogoUrl))
                return true;
            if (string.IsNullOrEmpty(_UserLogosPath) || string.IsNullOrEmpty(ch.m_Caption))
                return false;
            string name = System.IO.Path.Combine(_UserLogosPath, ch.m_Caption);
            return System.IO.File.Exists(name + ".png") || System.IO.File.Exists(name + ".jpg");
        }
    }
}
