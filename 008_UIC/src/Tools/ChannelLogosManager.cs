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
            _bPathSet = true;
            RefreshLogos();
        }

        static bool _bPathSet = false;

        /// <summary>
        /// The folder set by SetPath; the options' one until then.
        /// </summary>
        public static string UserLogosPath
        {
            get { return _bPathSet ? _UserLogosPath : (CPC.UIOptions.UserLogosPath ?? ""); }
        }

        /// <summary>
        /// The logo folder or priority changed: the lists show their logos again.
        /// </summary>
        public static void AfterChangeLogoFolder()
        {
            // The options page changed the folder in the options only.
            if (_bPathSet)
                _UserLogosPath = CPC.UIOptions.UserLogosPath ?? "";
            RefreshLogos();
        }

        /// <summary>
        /// The views drop the logos they keep and the current list is drawn again.
        /// </summary>
        static void RefreshLogos()
        {
            ChList.ChannelList list = ChList.ChannelList._m;
            if (list == null)
                return;
            list.ResetLogoCache();
            if (list.m_UiChannelTree != null)
                list.m_UiChannelTree.TotalRecreate();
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
            string path = UserLogosPath;
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(ch.m_Caption))
                return false;
            string name = System.IO.Path.Combine(path, ch.m_Caption);
            return System.IO.File.Exists(name + ".png") || System.IO.File.Exists(name + ".jpg");
        }
    }
}
