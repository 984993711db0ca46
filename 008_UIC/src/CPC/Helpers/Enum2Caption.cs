/*
 * Maps three option enums to localized captions by passing fixed keys to Loc.GetString. Each
 * method falls back to the enum's own name for values it does not list.
 */
namespace CPC.Helpers
{
    /// <summary>
    /// Localized captions of option values.
    /// </summary>
    public static class Enum2Caption
    {
        public static string ChListStyleForLogos(UIOptions.EChListStyleForLogos v)
        {
            switch (v)
            {
                // The keys here are resource names such as "ChListStyle_Normal", not display text.
                // LargeNormal uses the key "ChListStyle_Large".
                case UIOptions.EChListStyleForLogos.Normal:
                    return Loc.GetString("ChListStyle_Normal");
                case UIOptions.EChListStyleForLogos.LargeNormal:
                    return Loc.GetString("ChListStyle_Large");
                case UIOptions.EChListStyleForLogos.Grid:
                    return Loc.GetString("ChListStyle_Grid");
            }
            return v.ToString();
        }

        public static string ELogMode(UIOptions.ELog v)
        {
            switch (v)
            {
                // These keys are the displayed words themselves, so Loc.GetString is looked up by
                // the English text.
                case UIOptions.ELog.Disabled:
                    return Loc.GetString("Disabled");
                case UIOptions.ELog.Enabled:
                    return Loc.GetString("Enabled");
                case UIOptions.ELog.Verbose:
                    return Loc.GetString("Verbose");
            }
            return v.ToString();
        }

        public static string LockOrientation(ELockOrientation v)
        {
            switch (v)
            {
                // ELockOrientation.None is shown as "Auto", because no lock means the orientation
                // follows the device.
                case ELockOrientation.None:
                    return Loc.GetString("Auto");
                case ELockOrientation.Portrait:
                    return Loc.GetString("Portrait");
                case ELockOrientation.Landscape:
                    return Loc.GetString("Landscape");
            }
            return v.ToString();
        }
    }
}
