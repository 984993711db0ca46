namespace NoPCL
{
    /// <summary>
    /// Entry point of the platform layer. Owner starts as the .NET implementation, so it can be
    /// used from field initializers; a host may replace it before anything else runs.
    /// </summary>
    public static class API
    {
        public static IApiOwner Owner = new NoPCLImp.ApiOwnerImp();

        public static char DirectorySeparatorChar
        {
            get { return System.IO.Path.DirectorySeparatorChar; }
        }
    }
}
