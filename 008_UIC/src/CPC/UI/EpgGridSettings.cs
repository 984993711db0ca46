namespace CPC.UI
{
    /// <summary>
    /// How the guide is shown: as a list, a grid, or a grid with the video (GridTV), its zoom and
    /// whether descriptions are shown; kept in the [EPG] section of the options.
    /// </summary>
    public static class EpgGridSettings
    {
        public enum EGuideMode
        {
            List,
            Grid,
            GridTV
        }

        /// <summary>
        /// The zooms of the grid, in percent.
        /// </summary>
        public static int[] Grid_Zooms = new int[] { 50, 75, 100, 125, 150, 200 };

        const string Section = "EPG";

        static EGuideMode _GridMode = EGuideMode.List;
        static int _GridZoom = 100;
        static bool _ShowDescription = true;

        /// <summary>
        /// The grid can be shown here (else only the list).
        /// </summary>
        public static bool IsGridModePossible
        {
            get { return Customization.GlobalUI.IsEpgGridPossible && !Customization.GlobalUI.bOnlyEpgList; }
        }

        /// <summary>
        /// The default guide mode without an edition's own: the grid with video on a TV, the list
        /// on phones and tablets.
        /// </summary>
        public static EGuideMode GetNotCustomDefaultGridMode()
        {
            return DisplayState.DisplayFormat == EDisplayFormat.TV ? EGuideMode.GridTV : EGuideMode.List;
        }

        public static void LoadSettings()
        {
            _GridMode = (EGuideMode)UIOptions.Ini.ReadInt(Section, "GridMode", (int)Customization.Manager.Current.GetDefault_EpgGridMode());
            _GridZoom = UIOptions.Ini.ReadInt(Section, "GridZoom", 100);
            _ShowDescription = UIOptions.Ini.ReadBool(Section, "ShowDescription", true);
        }

        public static EGuideMode GridMode
        {
            get { return IsGridModePossible ? _GridMode : EGuideMode.List; }
            set
            {
                _GridMode = value;
                UIOptions.Ini.WriteInt(Section, "GridMode", (int)value);
            }
        }

        public static int GridZoom
        {
            get { return _GridZoom; }
            set
            {
                _GridZoom = value;
                UIOptions.Ini.WriteInt(Section, "GridZoom", value);
            }
        }

        public static bool ShowDescription
        {
            get { return _ShowDescription; }
            set
            {
                _ShowDescription = value;
                UIOptions.Ini.WriteBool(Section, "ShowDescription", value);
            }
        }

        /// <summary>
        /// The video panel mode the guide opens in.
        /// </summary>
        public static EVideoPanelMode EpgMode
        {
            get
            {
                switch (GridMode)
                {
                    case EGuideMode.Grid:
                        return EVideoPanelMode.EPG_GridNormal;
                    case EGuideMode.GridTV:
                        return EVideoPanelMode.EPG_GridTV;
                }
                return EVideoPanelMode.EPG_List;
            }
        }
    }
}
