/*
 * Handles a click by checking the static invite code, which is shared by every instance; while
 * that code is empty, the click opens the message modal with an error text.
 */
using UnityEngine;
using Dragons.Definitions;
using UnityEngine.UI;

public class ButtonNativeShare : MonoBehaviour {

	private string MarketURLAndroid = "https://play.google.com/store/apps/details?id=com.example.game";
	private string MarketURLIOS = "https://apps.example/app/id000000000";
	public Texture2D tex;
	
	/// <summary>
	/// Starts empty, so a click shows the error until some caller assigns a value here.
	/// </summary>
	public static string code = string.Empty;
	
	void OnClick (){
		
		if(code == string.Empty){
			EventManager.ui_ShowHideSingleUIScreen(UIScreens.ModalMessage, true, false);
			EventManager.SetModalConfirmMessage("You do not have an invite code.  Try again later.", "Error");
		}else{
		}
		
	}
	
}
