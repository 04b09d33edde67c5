/*
 * Listens to EventManager UI events and applies them to the on-screen widgets. It spawns floating
 * gem and bonus labels under labelParent and swaps in new label and parent references. It also
 * sets the label text, power meter fill and wing tint, and forwards slide requests to
 * TransitionManager. FormatLargeNumber turns gem counts into short text for the labels. The text,
 * tint and meter handlers expect their targets to be assigned before their events fire.
 */
using UnityEngine;
using System.Collections;

public class UIManager : MonoBehaviour {
	
	//test stuff.
	public UILabel LargeGemLabel;
	public UILabel SmallGemLabel;
	public UITexture PowerMeter;
	public Material PowerMat;
	public UISprite WingOverlay;

	public GameObject clickedLabel;
	public GameObject clickedBonusLabel;
	public Transform labelParent;
		
	public TransitionManager TransitionMan;

	private bool bonusEnabled = true;
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnEnable(){
		EventManager.ui_clickgemlblEvent += new EventManager.ui_clickgemlbl(_spawnLabel);
		EventManager.ui_clickbonuslblEvent += new EventManager.ui_clickbonuslbl(_spawnBonusLabel);
		EventManager.ui_updatelblTransformEvent += new EventManager.ui_updatelblTransform(_updateGemTransform);
		EventManager.ui_updateMainLabelsEvent += new EventManager.ui_updateMainLabels(_updateGemLabels);
		EventManager.ui_updateLargeGemLabelEvent += new EventManager.ui_updateLargeGemLabel(_updateLargeLabelText);
		EventManager.ui_updateSmallGemLabelEvent += new EventManager.ui_updateSmallGemLabel(_updateSmallLabelText);
		EventManager.ui_updatepowermeterEvent +=  new EventManager.ui_updatepowermeter(_updatePowerMeter);
		EventManager.ui_SlideScreenEvent += new EventManager.ui_slidescreen(_slideScreen);

		EventManager.ui_wingTintEvent += new EventManager.ui_wingTint(_setWingTint);
		
		// Registers the two bonus sounds under the keys that _spawnBonusLabel plays.
		AudioMan.GetInstance().addTrack(new AudioTrack("Upgrade_Buy", Resources.Load("SoundFX/Upgrade_Buy") as AudioClip, TrackType.SFX, 0.5f));
		AudioMan.GetInstance().addTrack(new AudioTrack("Rune", Resources.Load("SoundFX/Rune") as AudioClip, TrackType.SFX, 0.15f));
	}
	
	void OnDisable(){
		EventManager.ui_clickgemlblEvent -= new EventManager.ui_clickgemlbl(_spawnLabel);
		EventManager.ui_clickbonuslblEvent -= new EventManager.ui_clickbonuslbl(_spawnBonusLabel);
		EventManager.ui_updatelblTransformEvent -= new EventManager.ui_updatelblTransform(_updateGemTransform);
		EventManager.ui_updateMainLabelsEvent -= new EventManager.ui_updateMainLabels(_updateGemLabels);
		EventManager.ui_updateLargeGemLabelEvent -= new EventManager.ui_updateLargeGemLabel(_updateLargeLabelText);
		EventManager.ui_updateSmallGemLabelEvent -= new EventManager.ui_updateSmallGemLabel(_updateSmallLabelText);
		EventManager.ui_updatepowermeterEvent -= new EventManager.ui_updatepowermeter(_updatePowerMeter);
		EventManager.ui_SlideScreenEvent -= new EventManager.ui_slidescreen(_slideScreen);

		EventManager.ui_wingTintEvent -= new EventManager.ui_wingTint(_setWingTint);
	}
	
	/// <summary>
	/// The location argument is not read; the label always starts from labelParent's origin.
	/// </summary>
	void _spawnLabel(float f, Vector3 location){
		GameObject gemLabel = GameObject.Instantiate(clickedLabel) as GameObject;
		UILabel uiLabel = gemLabel.GetComponent<UILabel>();
		TweenAlpha ta = gemLabel.GetComponent<TweenAlpha>();
		TweenPosition tp = gemLabel.GetComponent<TweenPosition>();
		
		gemLabel.transform.parent = labelParent; //this is a transform that is positoned over our gem.
		gemLabel.transform.localPosition = Vector3.zero;
		gemLabel.transform.localScale = clickedLabel.transform.localScale;
		
		// Random offset around that origin: x in -100 to 100 and y in 60 to 200, then a 400-unit
		// rise during the tween.
		float tx = Random.Range(gemLabel.transform.localPosition.x-100.0f, gemLabel.transform.localPosition.x + 100.0f);
		float ty = Random.Range(gemLabel.transform.localPosition.y + 70.0f - 10.0f, gemLabel.transform.localPosition.y + 200.0f);
		gemLabel.transform.localPosition = new Vector3(tx, ty, clickedLabel.transform.localPosition.z);
		
		// The float is shortened with FormatLargeNumber, so 2.5e12 shows as "+" followed by 2.5
		// scaled and "T".
		uiLabel.text = "+" + FormatLargeNumber(f, true);
		uiLabel.enabled = true;
		ta.enabled = true;
		tp.from = gemLabel.transform.localPosition;
		tp.to = gemLabel.transform.localPosition + new Vector3(0, 400, 0);
		tp.enabled = true;
		
		gemLabel.SetActive(true);
	}
	void _spawnBonusLabel(string s, Vector3 location, bool spawnDelay = false){
		// While a delay from an earlier call is running, bonus labels are dropped rather than
		// queued.
		if(!bonusEnabled){return;}
		GameObject gemLabel = GameObject.Instantiate(clickedBonusLabel) as GameObject;
		UILabel uiLabel = gemLabel.GetComponent<UILabel>();
		TweenAlpha ta = gemLabel.GetComponent<TweenAlpha>();
		TweenPosition tp = gemLabel.GetComponent<TweenPosition>();
		
		gemLabel.transform.parent = labelParent;
		// Unlike gem labels, bonus labels are placed at the world position given and then rise 300
		// units.
		gemLabel.transform.position = location;
		gemLabel.transform.localScale = clickedLabel.transform.localScale;
		
		uiLabel.text = s;
		uiLabel.enabled = true;
		ta.enabled = true;
		tp.from = gemLabel.transform.localPosition;
		tp.to = gemLabel.transform.localPosition + new Vector3(0, 300, 0);
		tp.enabled = true;
		
		gemLabel.SetActive(true);
		
			// Text containing "Boost" plays the upgrade sound; all other text plays the rune
			// sound.
			if(s.IndexOf("Boost") > -1){
				AudioMan.GetInstance().play("Upgrade_Buy");
			}else{
				AudioMan.GetInstance().play("Rune");
			}

		if(spawnDelay){
			// Blocks further bonus labels for one second after this one.
			StartCoroutine("SpawnBonusDelay");
		}
	}

	IEnumerator SpawnBonusDelay(){
		bonusEnabled = false;
		yield return new WaitForSeconds(1f);
		bonusEnabled = true;
	}
	
	void _updateGemTransform(Transform t){
		// Labels spawned from now on go under the new parent; existing ones stay where they are.
		labelParent = t;
	}
	
	void _updateGemLabels(UILabel large, UILabel small){
		LargeGemLabel = large;
		SmallGemLabel = small;
	}
	
	/// <summary>
	/// LargeGemLabel must already be assigned, whether in the Inspector or by _updateGemLabels.
	/// </summary>
	void _updateLargeLabelText(string s){
		LargeGemLabel.text = s;
	}
	
	void _updateSmallLabelText(string s){
		SmallGemLabel.text = s;
	}
	
	/// <summary>
	/// Expects a value the UITexture accepts as a fill fraction.
	/// </summary>
	void _updatePowerMeter(float f){
		PowerMeter.fillAmount = f;
	}
	
	IEnumerator MeterHack(){
		yield return null;
		PowerMeter.invert =  !PowerMeter.invert;
	}
	
	/// <summary>
	/// Does nothing when no TransitionManager is assigned.
	/// </summary>
	void _slideScreen(AnchorPositions to, AnchorPositions from){
		if(TransitionMan != null){
			TransitionMan.TestSlide(to, from);
		}
	}

	void _setWingTint(System.Collections.Generic.List<float> tColors){
		if(WingOverlay != null){
			// Reads the first three entries as red, green and blue with full alpha, so the list
			// needs at least three values.
			WingOverlay.color = new Color(tColors[0], tColors[1], tColors[2], 1.0f);
		}
	}

	public static string FormatLargeNumber(float f, bool truncate = true)
	{
		string strFormat = string.Empty;

		// Below one billion, including negatives, the plain grouped format is used; for example,
		// 1234.5 gives "1,234.5".
		if(f >= 1000000000){

			//Value(str) = Value centered + Barrior(decillion, Nonillion, etc.) - Barrior
			bool fTest = false;
			float fVal = 0.0f;
			string fString = truncate ? "B" : "Billion" ;
			// Each band is 1000 times the one before, and fTest stops later bands once one has
			// matched. For example, 2.5e12 gives fVal 2.5 with "T", or "Trillion" when truncate is
			// false.
			if(f >= 1000000000 && f < 1000000000000 && !fTest){
				fVal = f / 1000000000 ;	
				fTest = true;
			}
			if(f >= 1000000000000 && f < 1000000000000000 && !fTest){
				fVal = f / 1000000000000;
				fString = truncate ? "T" : "Trillion" ;
				fTest = true;
			}
			if(f >= 1000000000000000 && f < 1000000000000000000 && !fTest){
				fVal = f / 1000000000000000;
				fString = truncate ? "QD" : "Quadrillion" ;
				fTest = true;
			}
			if(f >= 1000000000000000000 && f < 1e21f && !fTest){
				fVal = f / 1000000000000000000;
				fString = truncate ? "QT" : "Quintillion" ;
				fTest = true;
			}
			if(f >= 1e21f && f < 1e24f && !fTest){
				fVal = f / 1e21f;
				fString = truncate ? "SX" : "Sextillion" ;
				fTest = true;
			}
			if(f >= 1e24f && f < 1e27f && !fTest){
				fVal = f / 1e24f;
				fString = truncate ? "SP" : "Septillion" ;
				fTest = true;
			}
			if(f >= 1e27f && f < 1e30f && !fTest){
				fVal = f / 1e27f;
				fString = truncate ? "OT" : "Octillion" ;
				fTest = true;
			}
			if(f >= 1e30f && f < 1e33f && !fTest){
				fVal = f / 1e30f;
				fString = truncate ? "NN" : "Nonillion" ;
				fTest = true;
			}
			// Every value from 1e33 up uses the decillion suffix, so fVal may exceed 1000.
			if(f >= 1e33f && !fTest){
				fVal = f / 1e33f;
				fString = truncate ? "DC" : "Decillion" ;
				fTest = true;
			}
			strFormat = fVal.ToString("#.##0") + " " + fString;
		}else{
			strFormat = f.ToString("#,0.##");
		}
		return strFormat;
	}
}
