/*
 * Shows, for the gameplay dragon whose index matches ID, the object for its phase: Egg for Egg and
 * EggCrack, Gem for Young and Adult, Lock for Locked. On gp_changeGemEvent the matching instance
 * redraws while every other instance hides its gem, egg and lock. Menu toggles hide and restore
 * ActiveObject a frame later. For a Locked phase, showPhase arms checkOverlayVisibility, which
 * sets LockOverlay once after the next transition completes and then unsubscribes itself.
 */
using UnityEngine;
using System.Collections;
using Dragons;
using Dragons.Definitions;

public class GemPhaseChanger : MonoBehaviour {
	public GameObject Gem;
	public GameObject Egg;
	public GameObject Lock;
	public GameObject LockOverlay;
	private GameObject ActiveObject;
	public DragonPhase currentPhase;
	public int ID = 1;
	
	private void OnEnable() {
		
		// Reads Phase straight from the returned dragon, so the current index must resolve to a
		// gameplay dragon; changePhase then ignores the call unless that index equals ID.
		changePhase(DataManager.player.CurrentDragon, DataManager.player.ReturnGamePlayDragon(DataManager.player.CurrentDragon).Phase);
		EventManager.gp_changeGemEvent += new EventManager.gp_changeGem(transitionStarted);
		EventManager.ui_ToggleEvent	+= new EventManager.ui_toggle(menuToggle);
	}
	
	private void OnDisable() {
		EventManager.ui_ToggleEvent	-= new EventManager.ui_toggle(menuToggle);
		EventManager.gp_changeGemEvent -= new EventManager.gp_changeGem(transitionStarted);
		// Also drops the overlay handler that showPhase may have left armed; removing a handler
		// that is not subscribed does nothing.
		EventManager.gp_transitionCompleteEvent -= new EventManager.gp_transitionComplete(checkOverlayVisibility);
	}
	
	// Update is called once per frame
	void Update () {

	}
			
	private void transitionStarted() {
		int current = DataManager.player.CurrentDragon;
		
		if (ID==current)
			showPhase(DataManager.player.ReturnGamePlayDragon(current).Phase);
		else {
			Gem.SetActive(false);
			Egg.SetActive(false);
			setLock(false);
		}		
	}
	
	private void checkHidden() {
		int current = DataManager.player.CurrentDragon;
		if (ID!=current) {
			Gem.SetActive(false);
			Egg.SetActive(false);
		} 
	}
	private void changePhase(int id, DragonPhase dphase) {	
		if (id == ID) {
			showPhase(dphase);
		} 
	}
	
	private void reveal() {
		if (DataManager.player.CurrentDragon == ID) {
			showPhase (DataManager.player.ReturnCurrentDragonPhase());
		}
	}
	
	private void menuToggle(string s) {
		// "closewindows" means menus are closing; any other string is treated as a menu opening.
		if (DataManager.player.CurrentDragon == ID && s != "closewindows") {
			StartCoroutine("checkUp");
		} else if (DataManager.player.CurrentDragon == ID && s == "closewindows") {
			StartCoroutine("showActive");
		}
	}
	
	private IEnumerator checkUp() {
		yield return null;
		if (DataManager.player.CurrentDragon == ID && uiMenuManager.IsUp && ActiveObject != null) {
			ActiveObject.SetActive(false);
		}
	}
	
	private IEnumerator showActive() {
		yield return null;
		if (DataManager.player.CurrentDragon == ID && ActiveObject != null) {
			ActiveObject.SetActive(true);
		}
	}
	
	private void showPhase (DragonPhase dphase) {
		
		switch (dphase) {
		case DragonPhase.Egg:
		case DragonPhase.EggCrack:
			Egg.SetActive(true);
			Gem.SetActive(false);
			setLock (false);
			currentPhase = dphase;
			ActiveObject = Egg;
			break;
		case DragonPhase.Young:
			Egg.SetActive(false);
			Gem.SetActive(true);
			setLock (false);
			currentPhase = dphase;
			ActiveObject = Gem;
			break;
		case DragonPhase.Adult:
			Gem.SetActive(true);
			Egg.SetActive(false);
			setLock (false);
			currentPhase = dphase;
			ActiveObject = Gem;
			break;
		case DragonPhase.Locked:
			Gem.SetActive(false);
			Egg.SetActive(false);
			setLock (true);
			currentPhase = dphase;
			ActiveObject = Lock;
			break;
		// Other phases change nothing here and keep the previous ActiveObject, but the overlay
		// handler is still reset and the wings still tinted.
		default:
			break;
		}
		
		// Removing before adding keeps at most one subscription however often a Locked phase is
		// shown.
		EventManager.gp_transitionCompleteEvent -= new EventManager.gp_transitionComplete(checkOverlayVisibility);
		if (dphase == DragonPhase.Locked)
			EventManager.gp_transitionCompleteEvent += new EventManager.gp_transitionComplete(checkOverlayVisibility);
		
		EventManager.ui_TintWings(DataManager.player.ReturnGamePlayDragon(DataManager.player.CurrentDragon).Tint);
		
	}
	
	private void setLock(bool b) {
	
		if (Lock != null) {
			Lock.SetActive(b);
		}
		
		// Only ever hides the overlay here; showing it is left to checkOverlayVisibility once a
		// transition completes.
		if (LockOverlay && !b) {
			LockOverlay.SetActive(b);
		}
	}
	
	/// <summary>
	/// Once the transition completes, shows the lock overlay on the gem if the current dragon is locked.
	/// </summary>
	private void checkOverlayVisibility() {
		
		if (DataManager.player.CurrentDragon == ID) {
			var locked = DataManager.player.ReturnCurrentDragonPhase() == DragonPhase.Locked ? true : false;
			if (LockOverlay != null) LockOverlay.SetActive(locked);
		}
	
		EventManager.gp_transitionCompleteEvent -= new EventManager.gp_transitionComplete(checkOverlayVisibility);

	}
}
