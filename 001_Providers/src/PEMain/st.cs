/*
 * Shared static state for the providers engine: the init parameters, the ini config, the dialog
 * and back-API handles, and flags that stop data saving or mark a config made on another OS.
 */
using Tools;

namespace PEMain
{
    public class st
    {
        internal static bool g_bSkipAnyDataSaving = false;
        internal static bool g_bIsNotSameOS = false;
        public static ProvidersEngine.InitParameters InitParameters = null;

        public static NetIniFile peConfig = null;

        public static ProvidersEngine.IDialogsInterface Dialogs = null;
        public static ProvidersEngine.IProviderEngineBackApi BackApi = null;

        public static string GetString(ProvidersEngine.EStrings st)
        {
            return InitParameters.BackApi.GetLocString(st);
        }
    }
}
