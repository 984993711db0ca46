using CPC.Customization;

namespace Example
{
    /// <summary>
    /// The platform's part of the dialogs: what a platform with an app store declares. The dialogs
    /// themselves are reached by the user's steps (tap, long, type, ok, cancel, custom).
    /// </summary>
    public partial class Commands
    {
        partial void AddDialogCommands()
        {
            Add("store-pro", "the platform's store sells the Pro version (GlobalUI.IsPossiblePurchasePro, as a platform with a store declares it; the store stand-in answers unpaid)", a =>
            {
                GlobalUI.IsPossiblePurchasePro = true;
                Say("the store offers the Pro version");
            });
        }
    }
}
