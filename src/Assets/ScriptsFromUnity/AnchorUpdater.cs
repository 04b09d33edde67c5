using UnityEngine;

public class AnchorUpdater : MonoBehaviour {

	void OnEnable(){
		EventManager.ui_hideAdsEvent += new EventManager.ui_hideAds(updateAnchors);	
	}
	
	void OnDisable(){
		EventManager.ui_hideAdsEvent -= new EventManager.ui_hideAds(updateAnchors);
	}
	
	void updateAnchors(){
		//BroadCast to all children, tell them to set their anchors to update
		Debug.Log("UPDATE THESE ANCHORS PLEASE!");
		// Calls UpdateAnchors on this object and all its children whenever ads are hidden.
		BroadcastMessage("UpdateAnchors");
	}
}
