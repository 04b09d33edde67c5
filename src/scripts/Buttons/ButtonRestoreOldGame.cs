/*
 * Offers a reset to the game as it was before the update. A click opens a confirm modal, and a
 * Left answer resets audio and loads the migration scene. At start, the button hides itself
 * through the same delayed detach, reposition and deactivate steps as hideIt.
 */
using UnityEngine;
using System.Collections;

public class ButtonRestoreOldGame : MonoBehaviour {

	public UITable Grid;
	bool isHidden = false;
	
	void Start () {
		
		// Hides only when Player exists but GameState.data does not; with both files or neither,
		// the button stays.
		if(!System.IO.File.Exists(Application.persistentDataPath + "/GameState.data") && System.IO.File.Exists(Application.persistentDataPath + "/Player")){
			hideIt();
		}		
	}
	
	void OnClick(){
		
		EventManager.ui_ShowHideSingleUIScreen(Dragons.Definitions.UIScreens.ModalConfirm, true, false);
		EventManager.SetModalConfirmMessage("Are you sure you want to reset your game to before the update?", string.Empty);
		// Subscribes on each click, and clickedModal unsubscribes on any answer.
		EventManager.ui_ModalClickedEvent += new EventManager.ui_modalclicked(clickedModal);
		
	}
	
	void clickedModal (ModalClickType m){
		// A new delegate with the same target and method removes the earlier subscription, because
		// delegates compare equal by target and method.
		EventManager.ui_ModalClickedEvent -= new EventManager.ui_modalclicked(clickedModal);
		
		if(m == ModalClickType.Left){
			AudioMan.Reset();
			Application.LoadLevel("migration");
		}
		
	}
	
	void hideIt(){
		isHidden = true;
		StartCoroutine("Repos");
	}
	
	IEnumerator Repos() {
		yield return null;
		gameObject.transform.parent = null;
		gameObject.transform.Translate(new Vector3(-3000,-3000,1000));
		
		if(Grid != null){
			Grid.Reposition();
		}
		
		EventManager.ui_hideAdsEvent-= hideIt;
		gameObject.SetActive(false);
	}
}
