// Stands in for the platform's app store behind CPC.UI.PurchasesManager (the platform side of
// purchases). It connects, reads the inventory and answers that nothing was bought: the user is
// not a premium user and a purchase is never completed. Nothing in it can mark a purchase.
using CPC.UI;

namespace StoreStandIn
{
    public class StoreStandInManager : PurchasesManager
    {
        /// <summary>
        /// How many purchases were asked for and refused.
        /// </summary>
        public int RefusedPurchases = 0;

        /// <summary>
        /// Connects and reads the inventory: no purchase of the product.
        /// </summary>
        public override void OnStart()
        {
            lock (this)
            {
                _State = EState.Connecting;
                _State = EState.Connected;
                _State = EState.Inventoried;
                _State = EState.PurchasesReceived;
            }
            ProgDvbCommon.UILog.Log("Store: inventory read, nothing bought");
        }

        public override void OnStop()
        {
            lock (this)
            {
                _State = EState.None;
            }
        }

        /// <summary>
        /// The store does not sell here: the purchase is cancelled and nothing changes.
        /// </summary>
        public override void DoPurchase2()
        {
            RefusedPurchases++;
            ProgDvbCommon.UILog.Log("Store: purchase not completed");
            if (CPC.CpcApi.UICOwner != null)
                CPC.CpcApi.UICOwner.MessageBox_Tooltip("The store did not complete the purchase");
        }

        /// <summary>
        /// Restoring reads the inventory again: still nothing bought.
        /// </summary>
        public override void DoRestore()
        {
            OnStart();
        }
    }
}
