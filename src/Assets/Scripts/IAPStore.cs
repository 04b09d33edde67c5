/*
 * Maps products to store IDs and handles purchases and restores. PurchaseProduct buys through
 * Billing. A null receipt only shows a failure flash, the key-pack ID adds KeyPackAmount keys, and
 * any other ID grants founder status. While an IAPStore is enabled, the restore event re-grants
 * founder status for each restored founder-pack ID.
 */
using UnityEngine;
using System.Collections.Generic;
using Dragons.Definitions;
using Store;

public static class StoreProducts
{
    public static float KeyPackAmount = 10f;

    public static Dictionary<ProductType, string> Map = new Dictionary<ProductType, string>()
    {
        { ProductType.KEY_PACK, "dragons.keypack" },
        { ProductType.FOUNDER_PACK, "dragons.founderpack" }
    };
}

public class IAPStore : MonoBehaviour {

    void OnEnable()
    {
        EventManager.iap_restorePurchasesEvent += restorePurchases;
    }

    void OnDisable()
    {
        EventManager.iap_restorePurchasesEvent -= restorePurchases;
    }

    public static void PurchaseProduct(string productId)
    {
        string receipt = Billing.Purchase(productId);
        if (receipt == null)
        {
            EventManager.NewsFlash("Your purchase did not complete.");
            return;
        }

        // Any successful ID other than the key pack takes the founder branch.
        if (productId == StoreProducts.Map[ProductType.KEY_PACK])
        {
            DataManager.player.PurchasedKeyUpdate(StoreProducts.KeyPackAmount);
            DataManager.player.UpdateKeyInventory(UpdateMathType.Plus, StoreProducts.KeyPackAmount);
            EventManager.NewsFlash("Added " + StoreProducts.KeyPackAmount + " Keys!");
        }
        else
        {
            grantFounder(receipt);
        }
    }

    /// <summary>
    /// Sets the founder flag, stores the receipt in the options, then rechecks the cookie founder.
    /// </summary>
    static void grantFounder(string receipt)
    {
        DataManager.Options.isFounder = true;
        DataManager.SaveReceiptToOptions(receipt);
        GamePlayManager.CheckCookieFounder();
    }

    void restorePurchases()
    {
        foreach (string productId in Billing.Restore())
        {
            if (productId == StoreProducts.Map[ProductType.FOUNDER_PACK])
            {
                // A restore reuses the receipt already stored in the options rather than one from
                // Billing.
                grantFounder(DataManager.Options.founderReceiptData);
            }
        }
    }
}
