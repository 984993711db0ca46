/*
 * Base class for purchases, holding a single instance in _m, a store state and a premium flag.
 * From these it derives whether the upgrade menu may be offered and whether ads should be shown.
 * OnStart, OnStop, DoPurchase2 and DoRestore are empty here and do nothing unless a subclass
 * overrides them.
 */
using UIC.PopupDialogs;
using UIC.LeftMenuPages;

namespace CPC.UI
{
    //сама покупка находится в обертке
    public class PurchasesManager
    {
        public enum EPossibleForAds
        {
            Ads,
            WaitingConnection,
            NoAds
        }

        /// <summary>
        /// Null until an instance is assigned; both static properties check for null first.
        /// </summary>
        public static PurchasesManager _m = null;
        public static bool IsPremiumUser = false;

        const int MAX_TIMEOUT = 10000;
        const string ProductID_Android = "garrodor_remove_ads";
        const string ProductID_iOS = "Pro";
        
        /// <summary>
        /// Progress of the store connection. Only PurchasesReceived and the two error states are
        /// read by the properties below.
        /// </summary>
        public enum EState
        {
            None,
            Connecting,
            Connected,
            Inventoried,
            PurchasesReceived,
            ErrorButAds,
            ErrorWithoutAds
        }
        public EState _State = EState.None;

        public virtual void OnStart()
        {
        }

        public virtual void OnStop()
        {
        }



        public virtual void DoPurchase2()
        {
        }

        public virtual void DoRestore()
        {
        }


        /// <summary>
        /// True only when the build offers ads or a Pro purchase and the user is not premium. The
        /// store must also have reached purchases received or either error state, or the Pro
        /// version check option must be off. Example: state Connecting with bProVersionCheck false
        /// still offers the menu.
        /// </summary>
        public static bool IsPossibleMenu
        {
            get
            {
            	bool result = (_m != null) && 
                              (
                                   (_m._State == EState.PurchasesReceived || _m._State == EState.ErrorWithoutAds)
                                || (_m._State == EState.ErrorButAds)
                              );
                              
                bool bToCheck = !UIOptions.bProVersionCheck;              
                return (CPC.Customization.GlobalUI.IsAdsVersion2 || CPC.Customization.GlobalUI.IsPossiblePurchasePro) && (result || bToCheck) && !IsPremiumUser;
            }
        }

        /// <summary>
        /// Maps the state to an ads decision under a lock on the instance. Premium users get NoAds,
        /// PurchasesReceived and ErrorButAds give Ads, and ErrorWithoutAds gives NoAds. Any earlier
        /// state, like a null instance, means still waiting.
        /// </summary>
        public static EPossibleForAds PossibleForAds
        {
            get
            {
                if (_m == null)
                    return EPossibleForAds.WaitingConnection;
                
                lock(_m)
                {
                    if (IsPremiumUser)
                        return EPossibleForAds.NoAds;


                    switch (_m._State)
                    {
                        case  EState.ErrorButAds:
                            return EPossibleForAds.Ads;

                        case  EState.ErrorWithoutAds :
                            return EPossibleForAds.NoAds;

                        case EState.PurchasesReceived:
                            return EPossibleForAds.Ads;

                        default:
                            return EPossibleForAds.WaitingConnection;
                    }
                }
            }
        }
        

        /// <summary>
        /// Opens the purchase popup; the caption becomes the first line of its text.
        /// </summary>
        public void DoUpgradeDialog(string caption = "")
        {
            UIC.UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.PurchasesDlg, 
                                                new DialogParams() { Caption = caption});
        }
    }

}
