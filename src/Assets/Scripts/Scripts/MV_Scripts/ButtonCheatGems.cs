/*
 * On click, adds one million to the current dragon's value and announces it in a news flash.
 */
using UnityEngine;
using Dragons.Definitions;

public class ButtonCheatGems : MonoBehaviour {
	void OnClick()
    {
        DataManager.player.AddValueToCurrentDragon(1000000f);
        EventManager.NewsFlash("CHEATER!! Added 1,000,000 Gems!");
    }
}
