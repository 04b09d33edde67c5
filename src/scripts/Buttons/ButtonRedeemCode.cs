/*
 * Hides this button one frame after hideIt runs. It detaches the button, moves it far off-screen,
 * re-lays out Grid and then deactivates the button.
 */
using UnityEngine;
using System.Collections;

public class ButtonRedeemCode : MonoBehaviour {

	public UITable Grid;
	bool isHidden = false;
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	

	void hideIt(){
		isHidden = true;
		StartCoroutine("Repos");
	}
	
	IEnumerator Repos() {
		// Resumes next frame, so the detach and the Grid reposition run after the current frame's
		// work.
		yield return null;
		this.gameObject.transform.parent = null;
		this.gameObject.transform.Translate(new Vector3(-3000,-3000,1000));
		if(Grid != null){
			Grid.Reposition();
		}
		
		EventManager.ui_hideAdsEvent-= hideIt;
		this.gameObject.SetActive(false);
	}
}
