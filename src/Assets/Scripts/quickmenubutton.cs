/*
 * Shows the overlay screen through EventManager on click, passing true for both flags.
 */
using UnityEngine;

public class quickmenubutton : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	//click
	//start
	void OnClick()
	{
        EventManager.ui_ShowHideSingleUIScreen(Dragons.Definitions.UIScreens.Overlay, true, true);
		
	}//end
}
