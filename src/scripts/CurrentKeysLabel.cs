/*
 * Keeps a label reading messageStart, the key total and messageEnd, such as "You have 3 Keys!". It
 * rewrites the label on enable and on any frame where the player's total differs from the cached
 * value.
 */
using UnityEngine;

public class CurrentKeysLabel : MonoBehaviour {

	private float currentKeys;
	public UILabel keyLabel;
	public string messageStart = "You have";
	public string messageEnd = "Keys!";
	
	// Use this for initialization
	void OnEnable () {
		if(keyLabel != null){
			updateKeyMessage(keyLabel);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(keyLabel == null){
			return;
		}
		
		if(currentKeys != DataManager.player.TotalKeys){
			updateKeyMessage(keyLabel);
		}
		
	}
	
	void updateKeyMessage(UILabel targetLabel){
		currentKeys = DataManager.player.TotalKeys;
		
		targetLabel.text = messageStart + " " + currentKeys + " " + messageEnd;
	}
}
