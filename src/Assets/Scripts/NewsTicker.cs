/*
 * Shows news flash messages sent through EventManager in a banner. The text is set, the banner is
 * positioned after a short delay, given a quick scale punch, then slid off to the left and hidden.
 * Each new message stops any running tween and restores the saved scale first, so a new flash cuts
 * off the previous one.
 */
using UnityEngine;

public class NewsTicker : MonoBehaviour {
	
	public GameObject NewsFlash;
	public UILabel LabelNewsFlash;
	public UISprite storyBG;
	public float NudgeValue;
	
	private Vector3 NewsScale = Vector3.one;
	private string lastMessage = string.Empty;
	private bool waitingToSlide;
	private float screenWidth;
	
	void Start () {
		// A zero from the inspector falls back to 3.
		if(NudgeValue == 0) NudgeValue = 3.0f;
	}
	
	void Update () {
	
	}
	
	
	void OnEnable () {
		// The banner width, read on every enable, is what the text width is compared against.
		screenWidth = storyBG.width;
		
		EventManager.story_newsFlashEvent += newsFlash;
		if(NewsFlash != null)
		{
			NewsScale = NewsFlash.transform.localScale;
		}
	}
	
	void OnDisable () {
		EventManager.story_newsFlashEvent -= newsFlash;
	}
	
	void newsFlash (string message)
	{
		lastMessage = message;
		iTween.Stop(NewsFlash);
		NewsFlash.transform.localScale = NewsScale;
		LabelNewsFlash.text = message;
		// PunchIt reads the printed size of the new text 0.1 seconds later.
		Invoke("PunchIt",0.1f);
	}
	
	public void PunchIt()
	{
		float labelWidth = LabelNewsFlash.printedSize.x;
		// Text wider than the banner starts offset to the right. For a 600-wide label and a
		// 400-wide banner, startPos is 100, and with NudgeValue 3 the banner sits at 1300.
		if (LabelNewsFlash.printedSize.x > screenWidth)
		{
			float startPos = (labelWidth - screenWidth) / 2f;
			float nudgePos = startPos + (NudgeValue * screenWidth);
			NewsFlash.transform.localPosition = new Vector3( nudgePos, 0f,0f);
		}
		else
		{
			NewsFlash.transform.localPosition = new Vector3( 0f,0f,0f);
		}
		NewsFlash.SetActive(true);
		iTween.ScaleFrom(NewsFlash,iTween.Hash("time",0.05f,"scale",
											new Vector3(0.98f,1f,0),
											"oncompletetarget",this.gameObject,
											"oncomplete","slideOff"));
	}
	
	public void slideOff()
	{
		float a;
		if (LabelNewsFlash.printedSize.x > screenWidth)
		{
			a = LabelNewsFlash.printedSize.x;
		}
		else
		{
			a = LabelNewsFlash.printedSize.x / 2f + screenWidth/2f;
		}
		
		// The travel distance is scaled by a fixed factor before it is used as the MoveTo target
		// x.
		a = a * 0.002777778f;
		
		iTween.MoveTo(NewsFlash,iTween.Hash("speed",0.3f,
											"position",new Vector3(-a,NewsFlash.transform.position.y,NewsFlash.transform.position.z),
											"oncomplete","reset",
											"oncompletetarget",this.gameObject,
											"easetype","easeInQuad"));
	}
	
	/// <summary>
	/// Called when the slide finishes; it returns the banner to the origin and hides it, ready for
	/// the next flash.
	/// </summary>
	public void reset()
	{
		NewsFlash.transform.localPosition = new Vector3( 0f,0f,0f);
		NewsFlash.SetActive(false);
		lastMessage = string.Empty;
	}
}
