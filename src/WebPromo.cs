/*
 * Gives a one-time reward for visiting a link: clicking opens URLLink and, the first time, adds
 * Reward keys, recording the claim as "true" or "false" under PrefKey in PlayerPrefs.
 */
using UnityEngine;

public class WebPromo : MonoBehaviour
{
	public string PrefKey;
	public string URLLink = "NONE";
	public int Reward;
	public UILabel Label;
	public string LabelStartText;
	
	void OnEnable()
	{
		// The first enable stores "false" so Clicked can recognize an unclaimed reward.
		if (!PlayerPrefs.HasKey(PrefKey))
		{
			PlayerPrefs.SetString(PrefKey, "false");
			PlayerPrefs.Save();
			Label.text = LabelStartText + " (" + Reward.ToString() + " keys.)";
		}
		if (PlayerPrefs.GetString(PrefKey) == "true")
		{
			Label.text = LabelStartText + " (Done!)";
		}
		else
		{
			Label.text = LabelStartText + " (" + Reward.ToString() + " keys.)";
		}
	}
	
	public void Clicked()
	{
		// "NONE" means there is no link, but the reward can still be claimed.
		if (URLLink != "NONE")
        {
			Application.OpenURL(URLLink);
            
		}
		// Only a stored "false" pays out; it is flipped to "true" and saved before keys are added,
		// so the reward is granted once.
		if (PlayerPrefs.GetString(PrefKey) == "false")
		{
			PlayerPrefs.SetString(PrefKey, "true");
            PlayerPrefs.Save();
			Label.text = LabelStartText + " (Done!)";
			AddKeys();
		}
	}
	
	void AddKeys(){
		DataManager.player.UpdateKeyInventory(Dragons.Definitions.UpdateMathType.Plus, Reward);
		EventManager.NewsFlash("Added " + Reward.ToString() + " Keys!");
		Label.text = LabelStartText + " (Done!)";
	}
}
