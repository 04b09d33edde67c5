/*
 * Trades one key for dragon gems through a confirm modal. A locked dragon gets a message, fewer
 * than one key opens the purchase modal, and otherwise the exchange amount is shown. Only a Left
 * answer calls KeyExchange.
 */
using UnityEngine;
using Dragons.Definitions;

public class ButtonTradeKeys : MonoBehaviour {

	void OnClick(){
		
		if(DataManager.player.ReturnCurrentDragonPhase() == DragonPhase.Locked){
			EventManager.ui_ShowHideSingleUIScreen(UIScreens.ModalMessage, true, false);
			EventManager.SetModalConfirmMessage("This dragon is locked.", "Locked");
		}else if(DataManager.player.TotalKeys < 1){
			EventManager.ui_ShowHideSingleUIScreen(UIScreens.ModalPurchase, true, false);
		}else{
		
			float exchangeIncome = DataManager.player.ReturnKeyExchange();
			EventManager.ui_ShowHideSingleUIScreen(UIScreens.ModalConfirm, true, false);
			EventManager.SetModalConfirmMessage("Exchange 1 key for " + UIManager.FormatLargeNumber(exchangeIncome,true) + " " + DataManager.player.ReturnCurrentDragonType().ToString() + " dragon gems?", "Trade Keys");
			EventManager.ui_ModalClickedEvent += new EventManager.ui_modalclicked(ModalResponse);
			
		}
		
	}
	
	void ModalResponse(ModalClickType type){
		// Unsubscribes first, so each subscription handles exactly one answer, whichever button
		// was pressed.
		EventManager.ui_ModalClickedEvent -= new EventManager.ui_modalclicked(ModalResponse);
		
		switch(type){
			case ModalClickType.Left:
				DataManager.player.KeyExchange();
			break;
		}
		
	}
	
}
