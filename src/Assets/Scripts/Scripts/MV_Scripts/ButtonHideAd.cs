/*
 * Removes an ad button once ads are off. When enabled, it hides at once if the options disable
 * ads, or else waits for the hide-ads event. Clicking it opens the purchase modal.
 */
using System.Collections;
using System.Collections.Generic;
using Dragons.Definitions;
using UnityEngine;

public class ButtonHideAd : MonoBehaviour
{
	
	public UITable Grid;
    public GameObject View;

    private static bool isHidden = false;

	void OnEnable () {
        if (!DataManager.Options.ShowAds)
        {
            hideTheAds();
        }
        else
        {
            EventManager.ui_hideAdsEvent += hideTheAds;   
        }

	}

    void OnDisable()
    {
        EventManager.ui_hideAdsEvent -= hideTheAds;
    }
	
    public void OnClick()
    {
        EventManager.ui_ShowHideSingleUIScreen(UIScreens.ModalPurchase, true, false);
    }  

    void hideTheAds()
    {
        isHidden = true;
        StartCoroutine("Repos");

    }

    IEnumerator Repos()
    {
        // Waits one frame, then detaches the object and moves it far away before repositioning the
        // grid so the remaining items close the gap. It also unsubscribes and deactivates itself.
        yield return null;
        gameObject.transform.parent = null;
        gameObject.transform.Translate(new Vector3(1,-3000f,1000f));
        if (Grid != null)
        {
            Grid.Reposition();
        }
        EventManager.ui_hideAdsEvent -= hideTheAds;
        gameObject.SetActive(false);
    }
}
