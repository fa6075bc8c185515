/*
 * Runs the in-game diamond store: Start fills labels from a fixed diamond table and saved purchase
 * counts, then configures the Reign purchase manager with six consumable product IDs and
 * initializes it. On success, ProductsReceived requests prices, retrying one second after each
 * failure; once prices arrive the loading overlay is hidden and storeState becomes OK.
 * PurchaseProduct shows the overlay and starts a buy; buyAppCallback hides it, credits diamonds
 * with first-purchase and repeat bonuses, updates saved counts and the VIP total, and refreshes
 * other screens.
 */
using UnityEngine;

using UnityEngine.UI;
using System;
using Reign;

/// <summary>
/// 內購商店管理
/// </summary>
public class InAppManager : Singleton<InAppManager>
{

    /// <summary>
    /// Holds its default until a price fetch succeeds or StoreUnavailable is called.
    /// </summary>
    STORE_STATE storeState;

    public GameObject loading;
    public Text[] diamsText;
    public Text[] priceText;
    public Text[] nameText;
    public Text[] itemName;
    public GameObject[] frame;
    /// <summary>
    /// Base diamonds per pack; index i matches product "snowpack{i+1}", buyDiamondsCount[i] and the
    /// i-th entry of each label array.
    /// </summary>
    int[] diams = { 120, 600, 1360, 3360, 6560, 12960 };


    void Start()
    {

        // The other label arrays and buyDiamondsCount need at least diamsText.Length entries.
        for (int i = 0; i < diamsText.Length; i++)
        {
            diamsText[i].text = "+" + diams[i];
            // Bought packs from index 2 up get the key "STORE_FIRSTTIME7" (string concatenation),
            // while packs 0 and 1 hide their frame; unbought packs show "STORE_FIRSTTIME1" to
            // "STORE_FIRSTTIME6".
            if (GameSave.main.buyDiamondsCount[i] > 0)
            {
                if (i > 1)
                {
                    nameText[i].text = Localization.Get("STORE_FIRSTTIME" + 7);
                }
                else
                {
                    frame[i].SetActive(false);
                }
            }
            else
            {
                nameText[i].text = Localization.Get("STORE_FIRSTTIME" + (i + 1));
            }
            itemName[i].text = Localization.Get("snowpack" + (i + 1));
        }


        InAppPurchaseDesc desc = new InAppPurchaseDesc();
        //✦ Testing:
        desc.Testing = false;
        desc.ClearNativeCache = false;

        //✦ Create In-App ID array:
        InAppPurchaseID[] winIDs = new InAppPurchaseID[6];
        winIDs[0] = new InAppPurchaseID("snowpack1", InAppPurchaseTypes.Consumable);
        winIDs[1] = new InAppPurchaseID("snowpack2", InAppPurchaseTypes.Consumable);
        winIDs[2] = new InAppPurchaseID("snowpack3", InAppPurchaseTypes.Consumable);
        winIDs[3] = new InAppPurchaseID("snowpack4", InAppPurchaseTypes.Consumable);
        winIDs[4] = new InAppPurchaseID("snowpack5", InAppPurchaseTypes.Consumable);
        winIDs[5] = new InAppPurchaseID("snowpack6", InAppPurchaseTypes.Consumable);
        desc.Editor_InAppIDs = winIDs;
        //✦ Windows Apps (WinRT) keep these 2 together.
        desc.WinRT_InAppPurchaseAPI = InAppPurchaseAPIs.MicrosoftStore;
        desc.WinRT_MicrosoftStore_InAppIDs = winIDs;
        //✦ Windows Phone 8 keep these 2 together.
        desc.WP8_InAppPurchaseAPI = InAppPurchaseAPIs.MicrosoftStore;
        desc.WP8_MicrosoftStore_InAppIDs = winIDs;
        //✦ Blackberry 10 keep these 2 together.
        desc.BB10_InAppPurchaseAPI = InAppPurchaseAPIs.BlackBerryWorld;
        desc.BB10_BlackBerryWorld_InAppIDs = winIDs;
        //✦ iOS
        desc.iOS_InAppPurchaseAPI = InAppPurchaseAPIs.AppleStore;
        desc.iOS_AppleStore_InAppIDs = winIDs;
        desc.iOS_AppleStore_SharedSecretKey = "YOUR_APPLE_SHARED_SECRET";
        //✦ Android
        if (VersionSettings.ReleasePlatform == "Google")
        {
            // On the "Google" release a single "snowpack" ID replaces the array, and every Android
            // store entry below receives that same array.
            winIDs = new InAppPurchaseID[1];
            winIDs[0] = new InAppPurchaseID("snowpack", InAppPurchaseTypes.Consumable);
            desc.Android_InAppPurchaseAPI = InAppPurchaseAPIs.GooglePlay;
        }
        else
        {
            desc.Android_InAppPurchaseAPI = InAppPurchaseAPIs.Amazon;
        }

        desc.Android_GooglePlay_InAppIDs = winIDs;
        desc.Android_GooglePlay_Base64Key = "YOUR_GOOGLE_PLAY_BASE64_KEY";
        desc.Android_Amazon_InAppIDs = winIDs;
        desc.Android_Samsung_InAppIDs = winIDs;
        desc.Android_Samsung_ItemGroupID = String.Empty;
        //✦ Once you have your desc object set create the Manager
        InAppPurchaseManager.Init(desc, createdCallback);
    }

    /// <summary>
    /// 取得InApp的狀態
    /// </summary>
    /// <returns>The state.</returns>
    public STORE_STATE GetStoreState()
    {
        return storeState;
    }

    public void StoreUnavailable()
    {
        storeState = STORE_STATE.UNAVAILABLE;
    }

    public void ProductsReceived()
    {
        InAppPurchaseManager.MainInAppAPI.GetProductInfo(productInfoCallback);
    }

    public void PurchaseProduct(int id)
    {
        loading.SetActive(true);
        Singleton<SoundManager>.main.Button();
        // Matches Start: "Google" builds buy the single product, others buy snowpack{id+1}, so id
        // 0 buys snowpack1.
        if (VersionSettings.ReleasePlatform == "Google")
            InAppPurchaseManager.MainInAppAPI.Buy("snowpack", buyAppCallback);
        else
            InAppPurchaseManager.MainInAppAPI.Buy(string.Format("snowpack{0}", id + 1), buyAppCallback);
    }

    public void TestPurchase()
    {
    }

    public void PurchaseNotCompleted()
    {
    }

    void GiveDiamonds(string productIdentifier)
    {
    }

    #region event
    void createdCallback(bool succeeded)
    {
        if (succeeded)
        {
            // Invoke locates the method by its name string after one second, so renaming
            // ProductsReceived breaks this call.
            base.Invoke("ProductsReceived", 1);
            // ✦ Why do we need this?
            // ✦ Apps can get refund, close, crash during data validation. You can deep over this more on
            // ✦ https://github.com/Reign-Studios/CrossPlatformInAppPurchases/wiki/(Unity)-In-App-Ownership-Award
            InAppPurchaseManager.MainInAppAPI.AwardInterruptedPurchases(awardInterruptedPurchases);
        }
    }

    /// <summary>
    /// 記錄中斷購買的恢復狀態
    /// </summary>
    /// <param name="inAppID"></param>
    /// <param name="succeeded"></param>
    void awardInterruptedPurchases(string inAppID, bool succeeded)
    {
        // Only logs restores for IDs the manager recognizes; no diamonds are credited here.
        int index = InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
        if (index != -1)
        {
            Debug.Log(string.Format("Interrupted Restore Status:{0}: {1} Index: {2}", inAppID, succeeded, index));
        }
    }

    void productInfoCallback(InAppPurchaseInfo[] priceInfos, bool succeeded)
    {
        if (succeeded)
        {
            storeState = STORE_STATE.OK;
            loading.SetActive(false);
            for(int i = 0;i < priceInfos.Length; ++i)
            {
                // Prices fill priceText in the order the manager returns them.
                priceText[i].text = priceInfos[i].FormattedPrice;
            }
        }
        else
        {
            Debug.Log("Get Price Info Failed!");
            // Failure retries after one second with no limit, and the loading overlay stays
            // visible meanwhile.
            base.Invoke("ProductsReceived", 1);
        }
    }

    /// <summary>
    /// 購買回傳訊息
    /// </summary>
    /// <param name="inAppID"></param>
    /// <param name="receipt"></param>
    /// <param name="succeeded"></param>
    void buyAppCallback(string inAppID, string receipt, bool succeeded)
    {
        loading.SetActive(false);
        // The product index picks both the reward from diams and the label to update, so it must
        // follow diams order.
        int id = InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);


        if (succeeded)
        {
            Debug.Log("Buy:" + id + " Success!");
            // A first purchase of any pack gives double, e.g. 240 for pack 0; repeat purchases of
            // packs 2 to 5 give about 1.3 times the base with the fraction dropped by the cast,
            // and repeats of packs 0 and 1 give the base amount.
            if (GameSave.main.buyDiamondsCount[id] > 0)
            {
                if (id > 1)
                {
                    GameSave.main.diamonds += (int)(diams[id] * 1.3f);
                }
                else
                {
                    GameSave.main.diamonds += diams[id];
                }
            }
            else
            {
                GameSave.main.diamonds += diams[id] * 2;
            }
            // Incremented only after the reward, so the first-purchase check above saw the
            // previous count.
            GameSave.main.buyDiamondsCount[id]++;
            // The VIP total always grows by the base amount, without bonus.
            GameSave.main.VIPDiamonds += diams[id];
            Singleton<MainVIP>.main.RefreshInfo();
            Singleton<MainScene>.main.RefreshCrystal();
            // Same label change Start applies to packs already bought.
            if (id > 1)
            {
                nameText[id].text = Localization.Get("STORE_FIRSTTIME" + 7);
            }
            else
            {
                frame[id].SetActive(false);
            }
        }
        else
        {
            Debug.Log("Buy:" + id + " Fail!");
        }
    }
    #endregion // events
}
