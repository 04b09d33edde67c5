/*
 * On click, sets the reset flag before calling ResetData.
 */
using UnityEngine;

public class ButtonPanic : MonoBehaviour {
	void OnClick()
    {
        DataManager.RESET_MODE = true;
        DataManager.ResetData();
    }
}
