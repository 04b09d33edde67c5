/*
 * On click, adds 10 keys to the player's key inventory and posts a news flash saying so.
 */
using UnityEngine;
using Dragons.Definitions;

public class ButtonCheatKeys : MonoBehaviour {
	void OnClick()
    {
        DataManager.player.UpdateKeyInventory(UpdateMathType.Plus, 10);
        EventManager.NewsFlash("CHEATER!! Added 10 Keys.");
    }
}
