// Stand-in for Reign in-app purchases (Reign): the store description types that InAppManager fills.
namespace Reign
{
    /// <summary>
    /// Store description types; the InAppPurchaseID constructor here drops its type argument, which
    /// Reign keeps alongside the ID.
    /// </summary>
    public enum InAppPurchaseTypes
    {
        Consumable
    }

    public enum InAppPurchaseAPIs
    {
        MicrosoftStore,
        BlackBerryWorld,
        AppleStore,
        GooglePlay,
        Amazon
    }

    public class InAppPurchaseID
    {
        internal readonly string ID;

        public InAppPurchaseID(string id, InAppPurchaseTypes type)
        {
            ID = id;
        }
    }

    public class InAppPurchaseDesc
    {
        public bool Testing;
        public bool ClearNativeCache;

        public InAppPurchaseID[] Editor_InAppIDs;

        public InAppPurchaseAPIs WinRT_InAppPurchaseAPI;
        public InAppPurchaseID[] WinRT_MicrosoftStore_InAppIDs;

        public InAppPurchaseAPIs WP8_InAppPurchaseAPI;
        public InAppPurchaseID[] WP8_MicrosoftStore_InAppIDs;

        public InAppPurchaseAPIs BB10_InAppPurchaseAPI;
        public InAppPurchaseID[] BB10_BlackBerryWorld_InAppIDs;

        public InAppPurchaseAPIs iOS_InAppPurchaseAPI;
        public InAppPurchaseID[] iOS_AppleStore_InAppIDs;
        public string iOS_AppleStore_SharedSecretKey;

        public InAppPurchaseAPIs Android_InAppPurchaseAPI;
        public InAppPurchaseID[] Android_GooglePlay_InAppIDs;
        public string Android_GooglePlay_Base64Key;
        public InAppPurchaseID[] Android_Amazon_InAppIDs;
        public InAppPurchaseID[] Android_Samsung_InAppIDs;
        public string Android_Samsung_ItemGroupID;
    }
}
