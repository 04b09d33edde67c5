using UnityEngine;
using Dragons.Definitions;

public class ButtonCheatKeys : MonoBehaviour {
	void OnClick()
    {
        DataManager.player.TotalKeys += 10;
        EventManager.NewsFlash("CHEATER!! Added 10 Keys.");
    }
}
