/*
 * On click, logs the click, turns the lights off and shows the chosen screen through the general
 * show-hide event rather than the single-screen one.
 */
using Dragons.Definitions;
using UnityEngine;

public class ButtonShowPopup : MonoBehaviour
{
    public UIScreens screenType;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnClick()
    {
        Debug.Log("Clicked PopUp Button");
        EventManager.LightsOff();
        EventManager.ui_ShowHideUIScreen(screenType, true,false);
    }
}
