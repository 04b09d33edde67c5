/*
 * Hides targetObject when a menu toggle other than "closewindows" arrives and shows it again on
 * "closewindows", applying the change one frame later.
 */
using UnityEngine;
using System.Collections;

public class HideOnMenu : MonoBehaviour
{
	public GameObject targetObject;
	/// <summary>
	/// This field hides the inherited Behaviour.enabled, so setting it never turns this component
	/// on or off.
	/// </summary>
	private bool enabled;
	public bool spriteonly;
	
	void OnEnable() {
		EventManager.ui_ToggleEvent	+= new EventManager.ui_toggle(menuToggle);
	}
	
	void OnDisable() {
		EventManager.ui_ToggleEvent	-= new EventManager.ui_toggle(menuToggle);
	}
	
	void menuToggle(string s) {
		if (s=="closewindows") {
			enabled=true;
		} else {
			enabled = false;
		}
		StartCoroutine("show");
	}
	
	IEnumerator show() {
		
		yield return null;
		if (!spriteonly) {
			targetObject.SetActive(enabled);	
		} else {
			if (targetObject.GetComponent<UI2DSprite>()!=null) {
				targetObject.GetComponent<UI2DSprite>().enabled = enabled;
			} else if (targetObject.GetComponent<UISprite>()!=null) {
				targetObject.GetComponent<UISprite>().enabled = enabled;
			}
		}
		
	}

}
