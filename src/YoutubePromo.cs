using UnityEngine;
using System.Collections;


public class YoutubePromo : MonoBehaviour
{
	public string PrefKey;
	public string VideoLink;
    public string MarketLinkGoogle;
    public string MarketLinkApple;
	public int Reward;
	public UILabel Label;
	public string LabelStartText;
	
	private bool isWatching = false;
	private bool isUrl = false;
	// Use this for initialization
	void OnEnable ()
	{
		if (!PlayerPrefs.HasKey(PrefKey))
		{
			PlayerPrefs.SetString(PrefKey, "false");
            PlayerPrefs.Save();
		}
		if (PlayerPrefs.GetString(PrefKey) == "true")
		{
			Label.text = LabelStartText + " (Done!)";
		}
		else
		{
			Label.text = LabelStartText + " (" + Reward.ToString() + " keys)";
		}
	}
	
	public void StartPlayback()
	{

		isWatching = true;
		EventManager.ui_ShowHideSingleUIScreen(Dragons.Definitions.UIScreens.ModalLoader, true);
		StartCoroutine("PlayVideo");
	}
	
	public IEnumerator PlayVideo()
	{
		yield return new WaitForFixedUpdate();
		yield return Handheld.PlayFullScreenMovie(YoutubeVideo.Instance.RequestVideo(VideoLink, 720), Color.black, FullScreenMovieControlMode.Minimal, FullScreenMovieScalingMode.AspectFit);
		Debug.Log("below this line will run when the video is finished");
		VideoFinished();
	}
	
	void VideoFinished(){
		Debug.Log("VIDEO COMPLETER!");
	}
	
	void OnApplicationFocus(bool focus)
	{
		if(focus && isUrl)
		{
			Debug.Log("RETURNED FROM URL!");
			EventManager.ui_ShowHideSingleUIScreen(Dragons.Definitions.UIScreens.ModalLoader, false);
			if (PlayerPrefs.GetString(PrefKey) != "true")
			{
				PlayerPrefs.SetString(PrefKey, "true");
                PlayerPrefs.Save();
				AddKeys();
			}
			isUrl = false;
			isWatching = false;
		}
	}
	void OnApplicationPause(bool pause)
	{
		if (isWatching)
		{
			if (pause)
			{
				Debug.Log("PAUSE");
			}else{
				string link = MarketLinkApple;
				isWatching = false;
				isUrl = true;
				#if UNITY_ANDROID
				link = MarketLinkGoogle;
				#endif
				Application.OpenURL(link);
			}
		}
	}
	
	void AddKeys(){
		DataManager.player.UpdateKeyInventory(Dragons.Definitions.UpdateMathType.Plus, Reward);
		EventManager.NewsFlash("Added " + Reward.ToString() + " Keys!");
		Label.text = LabelStartText + " (Done!)";
	}
}
