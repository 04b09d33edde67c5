/*
 * While enabled, answers the show-video event by playing a rewarded video. On finishing, it adds
 * the reward to the current dragon and announces it.
 */
using UnityEngine;
using Ads;

public class AdManager : MonoBehaviour {

	void OnEnable(){
		EventManager.ui_showVideoEvent += showVideo;
	}

	void OnDisable(){
		EventManager.ui_showVideoEvent -= showVideo;
	}

	void showVideo(){
		RewardedVideo.Show(videoFinished);
	}

	void videoFinished(){
		float reward = Helper.GetRewardAmount();
		DataManager.player.AddValueToCurrentDragon(reward);
		EventManager.NewsFlash("Added " + UIManager.FormatLargeNumber(reward, true) + " Gems!");
	}
}
