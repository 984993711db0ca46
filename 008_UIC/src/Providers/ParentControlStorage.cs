namespace Providers
{
    /// <summary>
    /// The parental control defaults of an edition (its password and whether it is asked
    /// every time).
    /// </summary>
    public static class ParentControlStorage
    {
        public static string g_DefParentPassword = "";
        public static bool g_AskPasswordEveryTime = false;
    }
}
