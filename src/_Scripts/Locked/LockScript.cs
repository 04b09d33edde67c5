/*
 * Shows the key cost of the current locked dragon and the player's key total, refreshing both
 * every frame. A click opens a confirm modal when the player has enough keys, and a Yes answer
 * buys the dragon; otherwise it shows a news flash and the purchase screen.
 */
using UnityEngine;
using Dragons;
using Dragons.Definitions;

public class LockScript : MonoBehaviour {
	int ID;
	public UILabel CostLabel;
	public UILabel PlayerKeysLabel;
	private DragonDefinition dragon;
	
	void OnEnable() {
		ID =DataManager.player.CurrentDragon;
		dragon = DataManager.player.ReturnGamePlayDragon(ID);
		CostLabel.text = "x" + dragon.KeyCost;
		PlayerKeysLabel.text = "You have " + DataManager.player.TotalKeys + " keys.";
	}
	
	void OnDisable() {
	}
	
	void Update() {
		dragon = DataManager.player.ReturnGamePlayDragon(ID);
		CostLabel.text = "x" + dragon.KeyCost;
		PlayerKeysLabel.text = "You have " + DataManager.player.TotalKeys + " keys.";
		// A zero cost shows no cost text.
		if(dragon.KeyCost == 0)
		{
			CostLabel.text = string.Empty;
		}
	}
	
	void OnClick() {
		ID =DataManager.player.CurrentDragon;
		dragon = DataManager.player.ReturnGamePlayDragon(ID);
		
		// Exactly enough keys passes: with a cost of 5, holding 5 keys opens the confirm modal.
		if (DataManager.player.TotalKeys >= dragon.KeyCost) {
			EventManager.ui_ModalClickedEvent += new EventManager.ui_modalclicked(ModalResponse);
			EventManager.ui_ShowHideSingleUIScreen(UIScreens.ModalConfirm,true,true);
			EventManager.SetModalConfirmMessage("Use " + dragon.KeyCost + " keys to unlock this dragon?", string.Empty);
		} else {
			EventManager.NewsFlash("You do not have enough keys to unlock this dragon!");
			EventManager.ui_ShowHideSingleUIScreen(UIScreens.ModalPurchase,true,true);
		}
		
	}
	
	void ModalResponse(ModalClickType type) {
	
		switch(type) {
			case ModalClickType.Yes:
				DataManager.player.PurchaseDragon(ID);
                break;
			case ModalClickType.No:
				break;
			default:
				break;

		}
		// Unsubscribes after any answer, so each click handles one modal response.
		EventManager.ui_ModalClickedEvent -= new EventManager.ui_modalclicked(ModalResponse);	
	}
}
