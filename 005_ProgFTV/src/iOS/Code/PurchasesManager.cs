/*
 * iOS subclass of UIC.PurchasesManager with one shared instance, whose purchase call always
 * completes with false.
 */
using System.Net.Http;
using System.Threading.Tasks;
using UIC;
using Xamarin.Forms;

namespace ProgFTV.iOS.Code
{
	class PurchasesManager : UIC.PurchasesManager
	{
        /// <summary>
        /// Built during type initialization and shared by all callers.
        /// </summary>
        public static PurchasesManager _m = new PurchasesManager();

        const int MAX_TIMEOUT = 10000;

        const string ProductID_Android = "garrodor_remove_ads";
        const string ProductID_iOS = "Pro";
                public async Task<bool> MakePurchase()
        {
            return false;
        }
    }
}
