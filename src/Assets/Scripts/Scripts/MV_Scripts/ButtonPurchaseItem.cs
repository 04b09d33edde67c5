/*
 * Buys a store product or restores earlier purchases when clicked. It first activates StoreObject
 * if one is set. The RESTORE item can hide the shop panel and dark background, then raises the
 * restore event. Any other item looks up its product in StoreProducts.Map and starts a purchase.
 */
using UnityEngine;
using Dragons.Definitions;

public class ButtonPurchaseItem : MonoBehaviour {

    public ProductType ItemID;
    public UILabel priceLabel;


    public GameObject PanelShop;
    public GameObject DarkBG;
    public bool hideShop = false;
    public GameObject StoreObject;

    void OnClick()
    {
        if (StoreObject != null)
        {
            StoreObject.SetActive(true);
        }
        if (ItemID == ProductType.RESTORE)
        {
            if (hideShop)
            {
                if (PanelShop != null)
                {
                    PanelShop.SetActive(false);
                    if (DarkBG != null)
                    {
                        DarkBG.SetActive(false);
                    }
                }
            }
            EventManager.RestorePurchases();
        }
        else
        {
            IAPStore.PurchaseProduct(StoreProducts.Map[ItemID]);
        }
    }

    void OnEnable()
    {
        // The restore button hides itself for founders as soon as it is enabled.
        if (ItemID == ProductType.RESTORE && DataManager.Options.isFounder)
        {
            this.gameObject.SetActive(false);
        }

    }
}
