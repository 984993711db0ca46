namespace Example
{
    /// <summary>
    /// The platform's part of the dialogs: an iOS build sells the Pro version in its store (here
    /// the store stand-in, which completes no purchase). The dialogs themselves are reached by the
    /// user's steps (tap, long, type, ok, cancel, custom).
    /// </summary>
    public partial class Commands
    {
        partial void AddDialogCommands()
        {
            if (CPC.Customization.GlobalUI.CpcPlatform == CPC.Customization.ECpcPlatform.iOS)
                CPC.Customization.GlobalUI.IsPossiblePurchasePro = true;
        }
    }
}
