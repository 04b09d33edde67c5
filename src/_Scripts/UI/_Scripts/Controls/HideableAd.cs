/*
 * On the first hide-ads event, moves this object down 0.2 units along its local axes, then on the
 * next frame broadcasts UpdateAnchors to every object in UpdateList and stops listening.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dragons.Definitions;
using Dragons;

public class HideableAd : MonoBehaviour
{
	private UIWidget Widget;
	public List<GameObject> UpdateList;
	UISprite AdArea;
	
	bool isHidden=false;
	
	void OnEnable() 
	{		
		EventManager.ui_hideAdsEvent += new EventManager.ui_hideAds(HideAds);
	}
	
	void OnDisable() 
	{
		EventManager.ui_hideAdsEvent -= new EventManager.ui_hideAds(HideAds);
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	
	void HideAds() {
		
		// isHidden keeps repeated events from moving the object again.
		if (!isHidden) {
			isHidden = true;
		
			gameObject.transform.Translate(new Vector3(0,-0.20f,0));
		
			StartCoroutine("AnchorShift");
		}
	}
	
	IEnumerator AnchorShift() {
	
		// Waits one frame after the move before the anchors are recomputed.
		yield return null;
	
		int len = UpdateList.Count;
	
		for (int i=0;i<len;i++) {
			UpdateList[i].BroadcastMessage("UpdateAnchors");
		}
		EventManager.ui_hideAdsEvent -= new EventManager.ui_hideAds(HideAds);
	}
}
