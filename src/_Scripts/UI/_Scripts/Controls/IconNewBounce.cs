/*
 * Manages the badge ToggleObject for the screen in screenType: a bounce event naming that screen
 * turns it on, an upgrade unlock turns it on when the screen is ShopSpecial, and showing that
 * screen turns it off. On the hide-ads event it waits 0.3 seconds and broadcasts UpdateAnchors to
 * this object and its children.
 */
using UnityEngine;
using System.Collections;
using Dragons.Definitions;
using Dragons;

public class IconNewBounce : MonoBehaviour
{
	public GameObject ToggleObject;
	public UIScreens screenType = UIScreens.ShopSpecial;

	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void OnEnable() 
	{		
		EventManager.ui_showhideupgradeEvent += new EventManager.ui_showhideupgrade(checkBounce);
		EventManager.ui_ShowUIEvent += new EventManager.ui_showui(showHidePanels);
		EventManager.ui_bounceIconEvent += new EventManager.ui_bounceupgradeicon(bounceEvent);
		EventManager.ui_hideAdsEvent += new EventManager.ui_hideAds(anchorUpdate);
	}
	
	void OnDisable() 
	{
		EventManager.ui_showhideupgradeEvent-= new EventManager.ui_showhideupgrade(checkBounce);
		EventManager.ui_ShowUIEvent -= new EventManager.ui_showui(showHidePanels);
		EventManager.ui_bounceIconEvent -= new EventManager.ui_bounceupgradeicon(bounceEvent);
		EventManager.ui_hideAdsEvent -= new EventManager.ui_hideAds(anchorUpdate);
	}

	public void anchorUpdate() {
		StartCoroutine("setAnchors");
	}
	
	IEnumerator setAnchors() {
		yield return new WaitForSeconds(.3f);
		gameObject.BroadcastMessage("UpdateAnchors");
	}

	
	public void bounceEvent(UIScreens s) {
		if (s == screenType) {
			ToggleObject.SetActive(true);
		}
	}
	
	public void checkBounce(bool unlock, int u) {
		
		if (unlock && screenType == UIScreens.ShopSpecial) {
			ToggleObject.SetActive(true);
		}
	}
	
	void showHidePanels(UIScreens screen, bool show, bool hideothers) {
		// Hiding the screen, or the hideothers flag, leaves the badge as it is.
		if (screen==screenType && show) {
			ToggleObject.SetActive(false);
		}
	}
}
