/*
 * Keeps one shared purchase-check state and maps it to two answers: whether ads should be shown,
 * and whether the purchase menu is offered. The static instance _m holds the state, and
 * IsPremiumUser overrides it towards no ads. PossibleForAds reads the state under a lock on _m;
 * IsPossibleMenu reads it without one.
 */
using ProgDvbCommon;
using CPC.Customization;

namespace UIC
{
	/// <summary>
	/// Проверка и запрос на покупку
	/// </summary>
	public class PurchasesManager
	{
        public static bool IsPossibleMenu
        {
            get
            {
                // True only once the check has ended, either with purchases received or in one of
                // the two error states. The menu also needs ads mode 2 on and a non-premium user.
                bool isAdsVersion2 = (_m != null)
                    && (
                            (_m._State == EState.PurchasesReceived) || (_m._State == EState.ErrorWithoutAds)
                            || (_m._State == EState.ErrorButAds)
                        )
                    ;

                return GlobalUI.IsAdsVersion2 && isAdsVersion2 && !IsPremiumUser;
            }
        }

        private const int MAX_TIMEOUT = 10000;
        private const string ProductID_Android = "garrodor_remove_ads";
        private const string ProductID_iOS = "Pro";


		//Current state of engine
		private EState _State = EState.None;

        public static PurchasesManager _m = new PurchasesManager();
        public static bool IsPremiumUser = false;

        public enum EPossibleForAds { Ads, WaitingConnection, NoAds }

        private enum EState { None, Connecting, Connected, Inventoried, PurchasesReceived, ErrorButAds, ErrorWithoutAds }

        public static EPossibleForAds PossibleForAds
        {
            get
            {
                // A null _m is reported as still waiting, not as an error.
                if (_m == null) return EPossibleForAds.WaitingConnection;
             
                lock (_m)
                {
                    // Premium takes precedence over every state, ErrorButAds included.
                    if (IsPremiumUser) return EPossibleForAds.NoAds;

                    switch (_m._State)
                    {
                        case EState.ErrorButAds: 
                            return EPossibleForAds.Ads;
                        case EState.ErrorWithoutAds:
                            return EPossibleForAds.NoAds;
                        case EState.PurchasesReceived:
                            return EPossibleForAds.Ads;
                        // None, Connecting, Connected and Inventoried are unfinished states, so
                        // the ad decision is deferred.
                        default:
                            return EPossibleForAds.WaitingConnection;
                    }
                }
            }
        }

        private static void Log(string s)
        {
            UILog.Log("PM: " + s);
        }

    }
}
