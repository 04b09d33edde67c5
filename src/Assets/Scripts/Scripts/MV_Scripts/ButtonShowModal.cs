/*
 * On click, turns the lights off and then shows the chosen screen through the single-screen show
 * event.
 */
using Dragons.Definitions;
using UnityEngine;

public class ButtonShowModal : MonoBehaviour {

    public UIScreens screenType;

	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}

    void OnClick()
    {
        EventManager.LightsOff();
        EventManager.ui_ShowHideSingleUIScreen(screenType, true, false);
    }
}
