// Stand-in for Reign in-app purchases (Reign): a billing service that answers unpaid.
using System;

namespace Reign
{
    public class InAppPurchaseInfo
    {
        public string FormattedPrice;
    }

    public static class InAppPurchaseManager
    {
        public static InAppPurchaseAPI MainInAppAPI { get; private set; }

        // Runs as the editor build does: the store offers desc.Editor_InAppIDs. Creation always succeeds.
        public static void Init(InAppPurchaseDesc desc, Action<bool> createdCallback)
        {
            MainInAppAPI = new InAppPurchaseAPI(desc.Editor_InAppIDs ?? new InAppPurchaseID[0]);
            if (createdCallback != null)
                createdCallback(true);
        }
    }

    public class InAppPurchaseAPI
    {
        // Every product is listed at this one price.
        private const string Price = "$0.99";

        private readonly InAppPurchaseID[] inAppIDs;

        internal InAppPurchaseAPI(InAppPurchaseID[] inAppIDs)
        {
            this.inAppIDs = inAppIDs;
        }

        // Index of the product in the store's ID list, or -1.
        public int GetAppIndexForAppID(string inAppID)
        {
            for (int i = 0; i < inAppIDs.Length; i++)
            {
                if (inAppIDs[i].ID == inAppID)
                    return i;
            }
            return -1;
        }

        // One info per product, in ID order, each carrying a price.
        public void GetProductInfo(Action<InAppPurchaseInfo[], bool> callback)
        {
            InAppPurchaseInfo[] infos = new InAppPurchaseInfo[inAppIDs.Length];
            for (int i = 0; i < inAppIDs.Length; i++)
                infos[i] = new InAppPurchaseInfo { FormattedPrice = Price };
            if (callback != null)
                callback(infos, true);
        }

        // Nothing is ever paid: every purchase reports failure, with no receipt.
        public void Buy(string inAppID, Action<string, string, bool> purchasedCallback)
        {
            if (purchasedCallback != null)
                purchasedCallback(inAppID, null, false);
        }

        // No purchase was ever interrupted, so there is nothing to award and the callback is not called.
        public void AwardInterruptedPurchases(Action<string, bool> restoreCallback)
        {
        }
    }
}
