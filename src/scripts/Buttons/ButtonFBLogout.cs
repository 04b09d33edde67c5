/*
 * Shows View once friends have loaded and hides it on logout, listening to both events only while
 * this component is enabled.
 */
using UnityEngine;
using Dragons.Definitions;

public class ButtonFBLogout : MonoBehaviour {
	public GameObject View;

	public ButtonFBLogout(){}
	
	void OnEnable(){
		EventManager.fb_loggedOutEvent +=hide;
		EventManager.fb_friendsLoadedEvent +=show;
	}
	
	void OnDisable(){
		EventManager.fb_loggedOutEvent -=hide;
		EventManager.fb_friendsLoadedEvent -=show;
	}
	
	void show(){
		View.SetActive(true);
	}
	
	void hide(){
		View.SetActive(false);
	}
}
