/*
 * Plays intro.mp4 full-screen over black on click, and any input cancels it.
 */
using UnityEngine;

public class ButtonWatchIntro : MonoBehaviour {

	void Start () {
		
	}
	
	void OnClick(){
		//run video
			
		Handheld.PlayFullScreenMovie("intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
	}
}
