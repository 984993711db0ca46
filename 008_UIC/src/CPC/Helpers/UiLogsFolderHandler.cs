using NoPCL;

namespace CPC.Helpers
{
    /// <summary>
    /// An edition's own logs folder for that application name; null keeps the default one.
    /// </summary>
    public delegate PclFolder UiLogsFolderHandler(string appname);
}
