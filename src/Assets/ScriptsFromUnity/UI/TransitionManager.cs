/*
 * Slides dragons, backgrounds and a UI panel with iTween tweens. Each tween is described by a
 * Transition component that is reused per GameObject and tracked in the Transitions list. A Slide
 * method sets the target from the object's current position through AttachTransition, then
 * AddTransition records the tween and starts it. iTween calls onTransitionComplete back on this
 * object, which removes the finished entry. When the UI slide-down/slide-up pair ends, or the list
 * empties, it raises TransitionsCompleted, clears InTransition and unloads unused assets. Start
 * must run before any slide, because it creates the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dragons.Definitions;

public enum AnchorPositions
{
	/// <summary>
	/// Values start at 1, so default(AnchorPositions) is 0, matches no member, and falls to the
	/// default branches below.
	/// </summary>
	LEFT = 1,
	RIGHT,
	DOWN,
	CENTER
}

public class TransitionManager : MonoBehaviour {
	private List<Transition> Transitions;
	public GameObject LeftStart;
	public GameObject RightStart;
	public GameObject BottomStart;
	public GameObject CenterStart;
	public GameObject UIBaseStart;
	public Vector3 UIBasePosition;
	
	public GameObject TESTDRAGON1;
	public GameObject TESTDRAGON2;
	public GameObject TESTDRAGON3;
	
	public GameObject TESTBG1;
	public GameObject TESTBG2;
	public GameObject TESTBG3;
	
	public GameObject TESTUI1;
	
	public int testMin = 0;
	public int testIndex = 1;
	public int testMax = 2;

	public float FGSpeed = 0.7f;
	public float BGSpeed = 1.0f;
	public float UISpeed = 2.0f;

	public string sfxName = string.Empty;
	public float sfxVolume = 0.5f;

	/// <summary>
	/// Static, so it is shared by all instances; SwitchDragons sets it and completion clears it.
	/// </summary>
	public static bool InTransition = false;
	
	void Start () {
		Transitions = new List<Transition>();
		UIBasePosition = UIBaseStart.transform.position;
	}
	
	void OnEnable(){
		EventManager.gp_switchDragonEvent +=  new EventManager.gp_switchDragon(SwitchDragons);
		EventManager.ui_hideAdsEvent += new EventManager.ui_hideAds(resetUiPos);
		// Registers the switch sound under sfxName, which SwitchDragons later plays by that key.
		AudioMan.GetInstance().addTrack(new AudioTrack(sfxName, Resources.Load("SoundFX/"+sfxName) as AudioClip, TrackType.SFX, sfxVolume));
	}
	
	void OnDisable(){
		EventManager.gp_switchDragonEvent -= new EventManager.gp_switchDragon(SwitchDragons);
		EventManager.ui_hideAdsEvent -= new EventManager.ui_hideAds(resetUiPos);
	}

	private void resetUiPos(){
		StartCoroutine("uiReset");
	}

	/// <summary>
	/// Reads the UI base position one frame after the hide-ads event, once the other handlers run
	/// in that frame have had their turn.
	/// </summary>
	IEnumerator uiReset(){
		yield return null;
		UIBasePosition = UIBaseStart.transform.position;
	}

	public void TestSlide(AnchorPositions to, AnchorPositions from){
		List<GameObject> fgTest = new List<GameObject>(){TESTDRAGON1, TESTDRAGON2, TESTDRAGON3};
		List<GameObject> bgTest = new List<GameObject>(){TESTBG1, TESTBG2, TESTBG3};

		//First apply some logic for setting index;
		int oldIndex = testIndex;
		// Skips the slide while more than two transitions are still pending.
		if(Transitions.Count > 2){return;}
		int dir = to == AnchorPositions.RIGHT ? -1 : 1;
		// Moving to RIGHT steps the index back, and any other direction steps it forward.
		testIndex = AdjustIndex(testIndex, dir) ;
		
		// Renames and drops the earlier entries, so callbacks from their tweens match nothing
		// still in the list.
		WipeTransistions();

		GameObject fgOld = fgTest [oldIndex];
		GameObject bgOld = bgTest [oldIndex];
		GameObject fgNew = fgTest [testIndex];
		GameObject bgNew = bgTest [testIndex];

		SlideOut (fgOld, to, FGSpeed);
		SlideOut (bgOld, to, BGSpeed);
		SlideIn (fgNew, from, FGSpeed);
		SlideIn (bgNew, from, BGSpeed);
		SlideDownUI (TESTUI1,  UISpeed);
		
	}
	
	/// <summary>
	/// Wraps at both ends: with testMax 2, 2+1 gives 0 and 0-1 gives 2. It wraps to 0, not testMin.
	/// </summary>
	private int AdjustIndex(int x, int amt){
		x += amt;
		if(x < 0){
			//wraps over setting him to max
			return testMax;
		}
		if(x > testMax){
			//wraps under setting him to min
			return 0;
		}
		return x;
	}
	
	public void SlideIn(GameObject go, AnchorPositions fromDirection, float time = 0.5f, float delay = 0f){
		TransitionType t = fromDirection == AnchorPositions.LEFT ? TransitionType.SLIDE_RIGHT : TransitionType.SLIDE_LEFT;
		GameObject start = fromDirection == AnchorPositions.LEFT ? LeftStart : RightStart;
		// Must come before AttachTransition, because the target is computed from the position set
		// here.
		SetStartPosition(go, fromDirection);
		// The distance is the start's |x|; for example, from LeftStart at x -7 it moves right by 7
		// and ends at x 0.
		Transition trans = AttachTransition(go, t, Mathf.Abs(start.transform.position.x), time, delay);
		AddTransition(go, t);
	}
	
	public void SlideOut(GameObject go, AnchorPositions toDirection, float time = 0.5f, float delay = 0f){
		TransitionType t = toDirection == AnchorPositions.LEFT ? TransitionType.SLIDE_LEFT : TransitionType.SLIDE_RIGHT;
		// Moves from the current position by the anchor's |x|; for example, from x 0 toward a
		// RightStart at x 7 it ends at x 7.
		Transition trans = AttachTransition(go, t, Mathf.Abs(GetAnchorPosition(toDirection).x), time, delay);

		AddTransition(go, t);
	}

	public void SlideUpUI(GameObject go, float time = 0.5f, float delay = 0f){
		TransitionType t = TransitionType.SLIDE_UP;
		// Moves up by the gap to UIBasePosition, which returns a panel below that base to it.
		Transition trans = AttachTransition(go, t, Mathf.Abs(go.transform.position.y - UIBasePosition.y), time, delay);
		AddTransition(go, t);
	}

	public void SlideDownUI(GameObject go, float time = 0.5f, float delay = 0f){
		TransitionType t = TransitionType.SLIDE_DOWN;
		// Moves down by the gap to BottomStart's y.
		Transition trans = AttachTransition(go, t, Mathf.Abs(go.transform.position.y - BottomStart.transform.position.y), time, delay);
		AddTransition(go, t);
	}
	
	public Transition AttachTransition(GameObject go, TransitionType ttype, float distance = 7, float time = 0.5f, float delay = 0f){
		Transition newTrans;
		// Reuses an existing Transition, so a later call overwrites the settings of any earlier
		// tween on the same object.
		if(go.GetComponent("Transition") != null){
			
			newTrans = go.GetComponent("Transition") as Transition;
		}
		else{
			newTrans = go.AddComponent<Transition>();
		}
		
		newTrans.TweenType = ttype;
		// The name is type plus object name, for example "SLIDE_DOWN-Panel"; onTransitionComplete
		// matches on it.
		newTrans.TransitionName = NameTransition(go, newTrans.TweenType);
		newTrans.Distance = distance;
		newTrans.TweenTime = time;
		newTrans.Delay = delay;
		newTrans.TargetPosition = GetTransitionTargetPosition(newTrans);
		
		return newTrans;
	}
	
	public string NameTransition(GameObject go, TransitionType ttype){
		return ttype.ToString() + "-" + go.name;
	}
	
	public Transition AddTransition(GameObject go, TransitionType type = TransitionType.CUSTOM, Hashtable overrides = null){
		Transition t = go.GetComponent<Transition>();
		// Only objects without a Transition get one here, with the default distance of 7.
		if(t == null){
			t = AttachTransition(go, type);
		}
		Transitions.Add(t);
		if(overrides != null){
			// Overrides replace the built arguments entirely, not merged.
			executeTransition(go, overrides);
		}else{
			executeTransition(go, TransitionArgs(t));	
		}
		return t;
	}
	
	private void executeTransition(GameObject go, Hashtable args){
		iTween.MoveTo(go, args);
	}
	
	public void Pause(GameObject go){
		iTween.Pause(go);
	}
	
	public void Resume(GameObject go){
		iTween.Resume(go);
	}
	
	public void Stop(string name){
		iTween.StopByName(name);
	}
	
	public void Stop(GameObject go, TransitionType ttype){
		Stop(NameTransition(go, ttype));
	}
	
	private Hashtable TransitionArgs(Transition trans){
		Hashtable args;
		string tName = trans.TransitionName;
		float r = trans.TweenTime;
		// The completion callback goes to this manager's GameObject and passes the name as
		// captured now, with linear easing.
		args = iTween.Hash(
			"name", tName,
			"position", trans.TargetPosition,
			"time", r,
			"oncomplete", "onTransitionComplete",
			"oncompleteparams", tName,
			"oncompletetarget", gameObject,
			"delay", trans.Delay,
			"easetype", "linear"
		);
		return args;
	}

	private void SetStartPosition(GameObject go, AnchorPositions pos){
		Vector3 move = GetPosition(LeftStart);
		switch(pos){
		case AnchorPositions.RIGHT:
			move = GetPosition(RightStart);
			break;
		case AnchorPositions.DOWN:
			move = GetPosition(BottomStart);
			break;
		case AnchorPositions.CENTER:
			// CENTER keeps LeftStart's y and z and sets only x to 0.
			move.x = 0;
			break;	
		}
		go.transform.position = move;
	}
		
	private Vector3 GetTransitionTargetPosition(Transition trans){
		Vector3 currentPosition = trans.gameObject.transform.position;
		// CUSTOM and any other type leave the position unchanged, so the tween does not move the
		// object.
		switch(trans.TweenType){
		case TransitionType.SLIDE_LEFT:
			currentPosition -= new Vector3 (trans.Distance, 0, 0);
			break;
		case TransitionType.SLIDE_RIGHT:
			currentPosition += new Vector3 (trans.Distance, 0, 0);
			break;
		case TransitionType.SLIDE_UP:
			currentPosition += new Vector3 (0, trans.Distance, 0);
			break;
		case TransitionType.SLIDE_DOWN:
			currentPosition -= new Vector3 (0, trans.Distance, 0);
			break;
		}
		
		return currentPosition;
	}
	
	private Vector3 GetAnchorPosition(AnchorPositions a){
		Vector3 pos = new Vector3();
		switch(a){
		case AnchorPositions.LEFT:
				pos = GetPosition(LeftStart);
			break;
		case AnchorPositions.RIGHT:
				pos = GetPosition(RightStart);
			break;
		case AnchorPositions.DOWN:
				pos = GetPosition(BottomStart);
			break;
		case AnchorPositions.CENTER:
				pos = GetPosition(CenterStart);
			break;
		default:
				pos = Vector3.zero;
			break;
		}
		return pos;
	}
	
	private Vector3 GetPosition(GameObject go){
		// A missing anchor counts as the origin.
		if(go == null) {return Vector3.zero;}
		return go.transform.position;
	}
	
	public void WipeTransistions(){
		foreach(Transition trans in Transitions){
			trans.TransitionName = "INACTIVE";
		}
		Transitions.Clear();
	}
	
	public void onTransitionComplete(string name){
		if(name == "INACTIVE"){return;}

		// Only the first entry with this name is removed.
		Transition t = Transitions.Where(x => x.TransitionName == name).FirstOrDefault();
		if(t != null) {Transitions.Remove(t);}

			
		if(name == "SLIDE_DOWN-" + TESTUI1.name){
			Debug.Log ("UI SLIDE COMPLETE!");
			// SlideUpUI adds a new entry before the count check below, so finishing the slide-down
			// does not count as completion.
			SlideUpUI(TESTUI1, UISpeed); //Ensure this is always up.
			EventManager.gp_GemChange();
		}
		// Finishing the slide-up clears every entry at once and completes the whole transition.
		if(name == "SLIDE_UP-" + TESTUI1.name){
			Transitions.Clear();
			EventManager.gp_TransitionsCompleted();
			InTransition = false;
			Resources.UnloadUnusedAssets();
		}else{
			if(Transitions.Count < 1){
				EventManager.gp_TransitionsCompleted();
				InTransition = false;
				Resources.UnloadUnusedAssets();
			}
		}
	}
	
	public void ToggleParallax(GameObject go){
		parallaxTest paraScript = go.GetComponent<parallaxTest>();
		if(paraScript != null){
			// An object exactly at x 0 has its parallax turned off. Anywhere else, it is reset and
			// turned on.
			if(go.transform.position.x == 0){
				paraScript.enabled = false;
			}else{
				paraScript.ResetValues();
				paraScript.enabled = true;
			}
		}
	}
	
	public void SnapParallax(GameObject go){
		parallaxTest paraScript = go.GetComponent<parallaxTest>();
		if(paraScript != null){
			Debug.Log ("Snapped Back " + go.name);
			paraScript.SnapBack();
		}
	}

	public void SwitchDragons(int from, int to, SwitchDirection dir){
		InTransition = true;
		TransitionType ttype = GetTransitionType(dir);
		// next gives SLIDE_LEFT, so the old dragon leaves to the LEFT and the new one enters from
		// the RIGHT; previous mirrors this.
		AnchorPositions ap1 = ttype == TransitionType.SLIDE_RIGHT ? AnchorPositions.RIGHT : AnchorPositions.LEFT;
		AnchorPositions ap2 = ap1 == AnchorPositions.RIGHT ? AnchorPositions.LEFT : AnchorPositions.RIGHT;
		
		
		// The old dragon is found through ReturnGamePlayDragon(from), and the new one by indexing
		// GamePlayDragons with to.
		GameObject go1 = Helper.GetDragonGameObjectByID(DataManager.player.ReturnGamePlayDragon(from).ID);
		GameObject go2 = Helper.GetDragonGameObjectByID(DataManager.player.GamePlayDragons[to].ID);
		
		SlideOut(go1, ap1, FGSpeed);
		SlideIn(go2, ap2, FGSpeed);
		SlideDownUI(TESTUI1, UISpeed); //Ensure the UI always ends up down
		AudioMan.GetInstance().play(sfxName);

	}
	
	private TransitionType GetTransitionType(SwitchDirection dir){
		// Any direction other than next or previous falls back to SLIDE_LEFT.
		TransitionType ttype = TransitionType.SLIDE_LEFT;
		switch(dir){
		case SwitchDirection.next:
			ttype = TransitionType.SLIDE_LEFT;
			break;
		case SwitchDirection.previous:
			ttype = TransitionType.SLIDE_RIGHT;
			break;
		}
		
		return ttype;
	}
	
}
