/*
 * Shows and hides the menu panels in Menus in response to EventManager UI events, and keeps a
 * shared dark overlay in step with any darkening panel. Panels slide through SpringPosition
 * targets. Every Menus entry must have a uiOverlay component.
 */
using UnityEngine;
using Dragons.Definitions;

public class uiMenuManager : MonoBehaviour {

	public GameObject[] Menus;
	public GameObject DarkOverlay;
	public static UIScreens CurrentScreen;
	public static bool IsUp = false;

	// Use this for initialization
	void Start () {
		CurrentScreen = UIScreens.Generic;
	}
	
	// Update is called once per frame
	void Update () {
		// ModalUp is the index of the first active panel marked Darken. When it is -1, the overlay
		// keeps whatever state it had.
		int modal = ModalUp;
		if(ModalUp > -1){
			if(Menus[modal].GetComponent<uiOverlay>().Darken && DarkOverlay != null){
				DarkOverlay.SetActive(true);
			}
			else if(DarkOverlay != null){
				DarkOverlay.SetActive(false);
			}
		}
	}
	
	void OnEnable(){
		EventManager.ui_ShowUIEvent += new EventManager.ui_showui(showHidePanels);
		EventManager.ui_KillUIEvent += new EventManager.ui_killui(closeAllUI);
		EventManager.ui_ShowQuickUIEvent += new EventManager.ui_showquickui(showHideSingle);
	}
	
	void OnDisable(){
		EventManager.ui_ShowUIEvent -= new EventManager.ui_showui(showHidePanels);
		EventManager.ui_KillUIEvent -= new EventManager.ui_killui(closeAllUI);
		EventManager.ui_ShowQuickUIEvent -= new EventManager.ui_showquickui(showHideSingle);
	}
	
	void showHideSingle(UIScreens screen, bool show, bool closeOthers){
		for(int i = 0; i < Menus.Length; i++){
			if(Menus[i].GetComponent<uiOverlay>().UIPanelToUse == screen){
				Menus[i].SetActive(show);
				if(Menus[i].GetComponent<uiOverlay>().Darken && DarkOverlay != null){
					DarkOverlay.SetActive(show);
				}
			}
			else{
				// With closeOthers set, the other panels are sprung to the hidden y of -1036 but
				// stay active.
				if(Menus[i].GetComponent<SpringPosition>() != null && closeOthers){
					Menus[i].GetComponent<SpringPosition>().target = new Vector3(0f, -1036f, 0f);
					Menus[i].GetComponent<SpringPosition>().enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Scans in array order, so when several darkening panels are active, the lowest index wins.
	/// </summary>
	int ModalUp {
		get {
			for(int i = 0; i < Menus.Length; i++){
				if(Menus[i].activeSelf && Menus[i].GetComponent<uiOverlay>().Darken){
					return i;
				}
			}
			return -1;
		}
	}

	void showHidePanels(UIScreens screen, bool show, bool hideothers){
		int showing = 0;
		if(show){
			CurrentScreen = screen;
		}
		for(int i = 0; i < Menus.Length; i++){
			if(Menus[i].GetComponent<uiOverlay>().UIPanelToUse == screen){
				if(show){
					showing++;
					Menus[i].SetActive(true);
				}
				if(Menus[i].GetComponent<SpringPosition>() != null){
					// Hiding only springs the panel to y -1036 and leaves it active. Showing
					// activates it first, so the spring can run.
					Menus[i].GetComponent<SpringPosition>().target = show ? new Vector3(0f, -360f, 0f) : new Vector3(0f, -1036f, 0f);
					Menus[i].GetComponent<SpringPosition>().enabled = true;
				}
			}
			else{
				// Other panels are deactivated at once, without a slide.
				if(hideothers){
					Menus[i].SetActive(false);
				}	
			}
		}
		
		// Swiping is allowed only when this call showed no panel; for example, any call with show
		// false enables it.
		DataManager.player.SwipeEnabled = (showing == 0);
	}
	
	/// <summary>
	/// Leaves CurrentScreen and the dark overlay unchanged.
	/// </summary>
	void closeAllUI(){
		for(int i = 0; i < Menus.Length; i++){
			Menus[i].SetActive(false);
		}
	}
}
