namespace ProgFTV.MyViews
{
    /// <summary>
    /// Sizes of the shell's controls, in device independent units.
    /// </summary>
    public static class Dimentions
    {
        public static double LeftRightBorder = 8;
        public static double TextBoxWidth = 240;
        public static double TextBox2NumberWidth = 64;
        public static float ToolBarVolumeHeight = 24;
        public static float TimeshiftCursorActiveWidth = 32;
    }
}
