/*
 * Runs the main play screen. Start seeds the shared DataManager player with lava bounds taken from
 * the screen markers, applies the current dragon's phase and subscribes Recalculate to transition
 * completion. Each LateUpdate starts countGems unless one is already running, so income is added
 * once every UpdateInterval seconds and the labels and gem drop rate are redrawn only when their
 * values change. Gem clicks, special-drop starts and special clicks arrive as EventManager events
 * that are subscribed in OnEnable and removed in OnDisable. A special drop runs a countdown
 * coroutine that spawns prefabs under SpecialTop and drains the power meter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dragons.Definitions;
using Dragons.Logic;

public class GamePlayManager : MonoBehaviour {
	
	//-----------------------------------------------------
	//Public Variables
	//-----------------------------------------------------	
	public float ConditionCheckInterval=1f;
	/// <summary>
	/// Percentage compared in spawnSpecial against a 0-100 roll; at the default 0 a key drop needs
	/// the roll to land exactly on 0.
	/// </summary>
	public float GemDropChance = 0f;
	public GameObject CurrentLava;
	/// <summary>
	/// Parent transform for every prefab spawned by spawnSpecial.
	/// </summary>
	public Transform SpecialTop;
	/// <summary>
	/// MidScreen and BtmScreen y positions become the lava top and bottom bounds in Start.
	/// </summary>
	public Transform MidScreen;
	public Transform BtmScreen;
	public Transform LavaOffset;
	
	//-----------------------------------------------------
	//Private Variables
	//-----------------------------------------------------
	private float UpdateInterval;
	private float startingAmount;
	private bool leftControl;
	public Camera cam;
	public static System.DateTime SessionStartTime;
	public bool setWebAds = false;
	/// <summary>
	/// Blocks a second quit modal until QuitResponse has handled the first one.
	/// </summary>
	private bool backPressed = false;
	public static bool PauseCount = false;
	/// <summary>
	/// Static, so these keep their values if the component is recreated; a new instance only
	/// redraws a label once the value differs from the last one shown.
	/// </summary>
	public static float lastRounded = 0f;
	public static float lastGPS = 0f;
	
	//-----------------------------------------------------
	//flags
	//-----------------------------------------------------
	private bool counting = false;
	private bool movinglava=false;
	/// <summary>
	/// Limits each special drop to at most one key: it is cleared when a countdown starts and set
	/// once a key prefab spawns.
	/// </summary>
	private bool runningkey = false;
	
	public static PlayerStats stats = null;
	
	//-----------------------------------------------------
	//Unity Methods
	//-----------------------------------------------------		
	// Use this for initialization
	void Start () {
		UpdateInterval = 0.16f;
		GamePlayManager.SessionStartTime = System.DateTime.Now;
		DataManager.player.SetDragonIndex(DataManager.player.CurrentDragon,-1);
		// Height of the lava range, mid y minus bottom y; for example bottom -4 and mid 1 give 5.
		DataManager.player.LavaScreenHeight = BtmScreen.position.y * -1f + MidScreen.position.y;
		
		DataManager.DynData.LavaBottomBounds = BtmScreen.position.y;
		
		DataManager.DynData.LavaTopBounds = MidScreen.position.y;
		
		DataManager.DynData.LavaCurrentPosition = BtmScreen.position.y;
		
		DataManager.player.CurrentLava = CurrentLava.transform;
		DataManager.player.SetPowerMeter();
		
		EventManager.gp_EnableBackgroundGems(DataManager.player.ReturnCurrentDragonType());
		
		DataManager.player.calculateDragonGPS(DataManager.player.CurrentDragon,-1);
		Dragons.Definitions.DragonPhase phase;
		// A negative OwnedDragonIndex takes the phase from the GamePlayDragons list instead of the
		// owned list.
		if (DataManager.player.OwnedDragonIndex<0)
			phase = DataManager.player.GamePlayDragons[DataManager.player.ListDragonIndex].Phase;
		else
			phase = DataManager.player.DragonsOwned[DataManager.player.OwnedDragonIndex].Phase;
		
		EventManager.gp_SetDragonPhase(DataManager.player.CurrentDragon,phase,true);
		
		// Unlike the handlers in OnEnable, this one is removed only in OnDestroy, so it stays
		// registered while the component is disabled.
		EventManager.gp_transitionCompleteEvent+= new EventManager.gp_transitionComplete(Recalculate);
		
		EventManager.RevealDragon();
		
		// For a locked dragon the transition-complete signal is raised here at once.
		if (DataManager.player.ReturnCurrentDragonPhase()==DragonPhase.Locked)
		{
			EventManager.gp_TransitionsCompleted();
		}
		
		DataManager.SetPlayVid();
		
		EventManager.ui_HideAds();

		CheckCookieFounder();
	}
	
	// Update is called once per frame
	void Update () {
	
		if(Input.GetKeyDown(KeyCode.Escape) && !backPressed)		
		{
			BackButtonPressed();
		}
	}
	
	void BackButtonPressed()
	{
        backPressed = true;
		// Subscribes before the modal is shown so the answer reaches QuitResponse.
		EventManager.ui_ModalClickedEvent+= new EventManager.ui_modalclicked(QuitResponse);
		EventManager.ui_ShowHideSingleUIScreen(UIScreens.ModalConfirm,true,false);
		EventManager.SetModalConfirmMessage("Do you want to quit?","");
	}
	
	void QuitResponse(ModalClickType type)
	{
		// A new delegate with the same target and method removes the earlier one, so the handler
		// detaches after one answer and later presses do not stack.
		EventManager.ui_ModalClickedEvent-= new EventManager.ui_modalclicked(QuitResponse);	
		if(type!=ModalClickType.Yes)		
			
		{
			
		}
		else
		{
			// Only Yes quits; any other answer just clears backPressed so Escape works again.
			Application.Quit();

		}

        backPressed = false;
	}
	
	void LateUpdate()
	{
		// StartCoroutine runs the coroutine up to its first yield, which sets counting, so the
		// next frame sees it running.
		if(!counting)
			StartCoroutine("countGems");
	}
	
	void OnEnable()
	{
		//Listen for gem touches
		EventManager.gp_clickgemEvent+= new EventManager.gp_clickgem(_clickGem);
		EventManager.gp_startspecialEvent+= new EventManager.gp_startspecial(specialdrop);
		EventManager.gp_specialclickEvent+= new EventManager.gp_specialclick(addSpecialClick);
		StartCoroutine("LoadAtEnd");
	}
	
	void OnDisable()
	{
		EventManager.gp_clickgemEvent-= new EventManager.gp_clickgem(_clickGem);
		EventManager.gp_startspecialEvent-= new EventManager.gp_startspecial(specialdrop);
		EventManager.gp_specialclickEvent-= new EventManager.gp_specialclick(addSpecialClick);
	}
	
	void OnDestroy()
	{
		EventManager.gp_transitionCompleteEvent-= new EventManager.gp_transitionComplete(Recalculate);
	}
	
	IEnumerator LoadAtEnd()
	{
		yield return new WaitForEndOfFrame();
		
		// Runs at most once per component, and only when ads are turned off in the options.
		if(!setWebAds && DataManager.Options.ShowAds==false)
		{
			EventManager.ui_HideAds();
			
			setWebAds = true;
		}
	}
	
	void _clickGem(int gemid,Vector3 location)
	{	
		float gps = DataManager.player.ReturnCurrentDragonGPS();
		
		// A GPS of 0.1 or below shows as zero; otherwise it is rounded to two decimals before
		// formatting.
		if(gps<=0.1f)
			EventManager.ui_UpdateSmallLabel("0 Per Second");
		else
			EventManager.ui_UpdateSmallLabel(UIManager.FormatLargeNumber((float)System.Math.Round(gps,2), true) + " Per Second");
		
		DataManager.player.AddClick(gemid, location);
	}
	
	IEnumerator countGems()
	{
		counting = true;
		
		// Income is frozen while a transition is running.
		while(TransitionManager.InTransition)
		{
			yield return null;
		}

		DataManager.player.ProductionClickValue = 0f;
		yield return new WaitForSeconds(UpdateInterval);
		
		
		
		// A cracked egg only prompts for hatching, and a locked dragon shows its name and type;
		// neither adds gems.
		if(DataManager.player.ReturnCurrentDragonPhase()== DragonPhase.EggCrack)
		{
			EventManager.ui_UpdateLargeLabel("Click to Hatch!");
			
			
		}
		
		else if(DataManager.player.ReturnGamePlayDragon(DataManager.player.CurrentDragon).Phase == DragonPhase.Locked)
		{
				EventManager.ui_UpdateLargeLabel(DataManager.player.ReturnGamePlayDragon(DataManager.player.CurrentDragon).Name);
			// ThreeHead is shown as "3-Headed"; other types use their enum name.
			string type = DataManager.player.ReturnGamePlayDragon(DataManager.player.CurrentDragon).DType == DragonType.ThreeHead ? "3-Headed":DataManager.player.ReturnGamePlayDragon(DataManager.player.CurrentDragon).DType.ToString();
			EventManager.ui_UpdateSmallLabel(type + " Dragon");
		}
		
		else
		{
			float currentGps = DataManager.player.ReturnDragonGPS();
			float gemaddition=currentGps==0 ? 0 : currentGps*UpdateInterval;
			// When capped, gems are added only while below CapAmount. The tick that crosses the
			// cap clamps the total and the owned dragon's record; for example, cap 100 and total
			// 99 plus 1.6 becomes 100.
			if(DataManager.player.isCapped)
			{
				bool finished=false;
				if(DataManager.player.TotalCurrentGems<DataManager.player.CapAmount)
				{
					DataManager.player.TotalCurrentGems+=gemaddition;
					DataManager.player.AddValueToCurrentDragon(gemaddition);
					if(DataManager.player.TotalCurrentGems>=DataManager.player.CapAmount)
					{
						DataManager.player.TotalCurrentGems=DataManager.player.CapAmount;
						DataManager.player.DragonsOwned[DataManager.player.OwnedDragonIndex].TotalGemsOwned = DataManager.player.CapAmount;
						finished=true;
					}
				}
				if(finished)
					EventManager.ui_UpdateLargeLabel("Hatch your Dragon!");
			}
			else
			{
				DataManager.player.TotalCurrentGems+=gemaddition;
				DataManager.player.AddValueToCurrentDragon(gemaddition);
			}
			
			// Rounded to whole gems; the large label changes only when this differs from
			// lastRounded, and zero or below shows "0".
			float rounded = (float)System.Math.Round(DataManager.player.ReturnCurrentDragonGems(),0);
			
			DataManager.player.adjustlava(false);
			if(rounded!=lastRounded)
			{	
				
				if(rounded<=0)
				{
					EventManager.ui_UpdateLargeLabel("0");
				}
				
				else if(rounded != lastRounded)
				{
					EventManager.ui_UpdateLargeLabel(UIManager.FormatLargeNumber(rounded, false));
				
				}
					lastRounded=rounded;
			}
			
			float currentGPS = DataManager.player.ReturnCurrentDragonGPS();
			
			if(currentGPS!=lastGPS)
			{
				if(currentGPS<=0.1f)
					EventManager.ui_UpdateSmallLabel("0 Per Second");
				else
					EventManager.ui_UpdateSmallLabel(UIManager.FormatLargeNumber((float)System.Math.Round(currentGPS,2), true) + " Per Second");
				
				// Drop rate is 0.16 times GPS, capped at 24, so 100 GPS gives 16 and anything from
				// 150 GPS upward gives 24.
				float gemDropRate =0.16f * currentGPS;
				
				if(gemDropRate > 24)
					gemDropRate=24;
				
				EventManager.gp_SetGemDropRate(DataManager.player.ReturnCurrentDragonType(),gemDropRate);
				
				// The label blanking for PauseCount runs only on ticks where GPS changed.
				if(GamePlayManager.PauseCount)
				{
					EventManager.ui_UpdateLargeLabel("");
					EventManager.ui_UpdateSmallLabel("");
				}
				
				lastGPS=currentGPS;
			}
		}		
		// Clearing this lets the next LateUpdate start another tick.
		counting = false;
	}
	
	IEnumerator moveLava()
	{
		movinglava=true;
		float adjustedtime = 0.05f;
		float start = CurrentLava.transform.localPosition.y;
		float end = DataManager.player.CurrentLavaLevel();
		float t = 0;
		
		while(t<adjustedtime)
		{
			CurrentLava.transform.localPosition = new Vector3(CurrentLava.transform.localPosition.x,Mathf.Lerp(start,end,t/adjustedtime),CurrentLava.transform.localPosition.z);
			t+=Time.deltaTime;
			yield return null;
		}
		movinglava = false;
	}
	
	void specialdrop()
	{
		Debug.Log("Started Special Drops" + DataManager.player.PowerBarCoolDownTime);
		//setup the spawn timer-
		StartCoroutine("runSpecialDropCounter");
	}
	
	IEnumerator runSpecialDropCounter()
	{
		// Seconds between spawns: for example, a 10 s cooldown with 5 emissions spawns every 2 s.
		float adjustedtime = DataManager.player.PowerBarCoolDownTime;
		float emitSpecial = DataManager.player.PowerBarCoolDownTime/DataManager.player.SpecialDropEmission;
		float emissionTimer = 0f;
		int specialCount = 0;
		string spcName = DataManager.player.ReturnSpecialName();
		
		float start = 1f;
		float end = 0f;
		// t counts down from the cooldown, so the meter goes from 1 to 0. The loop also stops
		// early if inSpecialDrop is cleared elsewhere.
		float t = DataManager.player.PowerBarCoolDownTime;
		runningkey=false;
		while(t>0 && DataManager.player.inSpecialDrop)
		{
			t -= Time.deltaTime;
			emissionTimer+=Time.deltaTime;
			
			if(emissionTimer>=emitSpecial)
			{
				bool keygem = DataManager.player.IsInKeyChance(0);
				spawnSpecial(spcName,true);
				// Resetting to 0 drops any overshoot, so spawns can drift later than the ideal
				// interval.
				emissionTimer=0;
				specialCount++;
			}
			
			float newt = t/DataManager.player.PowerBarCoolDownTime;
			EventManager.ui_UpdatePowerMeter(newt);
			yield return null;
		}
		
		// Makes up one missed spawn when the countdown ends with the timer already past the
		// interval.
		if(specialCount<DataManager.player.SpecialDropEmission && DataManager.player.inSpecialDrop)
		{
			if(emissionTimer>=emitSpecial)
				spawnSpecial(spcName,true);
		}
		else
			yield return null;
		
		Debug.Log("Got to the end of the Enumerator");
		
		// Ends the drop, then resetclickamount clears spcClick 1.5 s later.
		DataManager.player.inSpecialDrop=false;
		DataManager.player.ResetPowerMeter();
		//reset power meter
		
		StartCoroutine("resetclickamount");
	}
	
	IEnumerator resetclickamount()
	{
		yield return new WaitForSeconds(1.5f);
		DataManager.player.spcClick = 0;
	}
	
	void spawnSpecial(string s,bool runchance=false)
	{
		// A random angle from -180 to 180 is handed to the UI to place the drop.
		float angle = UnityEngine.Random.Range(-180,180f);
		
		bool isKeyChance = false;
		
		if(runchance)
		{
			float minchance = 0.00f;
			
			// For example, with GemDropChance 5 about one spawn in twenty becomes a key, but only
			// if no key has spawned yet in this drop.
			float rand = UnityEngine.Random.Range(Mathf.Max(minchance,0),100f);
			
			Debug.LogWarning(rand);
			
			if(rand <= GemDropChance && !runningkey)
			{
				isKeyChance= true;
				
			}
		}
		
		GameObject go;
		if(isKeyChance)
		{
			runningkey=true;
			// Prefabs load from Resources under SpecialDrops, either the key prefab or the name
			// passed in.
			go = Instantiate(Resources.Load("SpecialDrops/SpecialDropKey")) as GameObject;
		}
		else
			go = Instantiate(Resources.Load("SpecialDrops/" + s)) as GameObject;
		
		go.transform.parent = SpecialTop;
		EventManager.ui_SetSpecialLocation(angle);
	}
	
	void addSpecialClick()
	{
		DataManager.player.AddSpecialClick();
	}
	
	void Recalculate()
	{
		// Recomputes GPS and reapplies the owned dragon's phase after each transition.
		DataManager.player.calculateDragonGPS(DataManager.player.CurrentDragon,-1);
		DataManager.player.SetDragonPhase(DataManager.player.CurrentDragon,DataManager.player.ReturnOwnedDragon(DataManager.player.CurrentDragon).Phase);
	}
	
	public static bool AdKeyChance(int turnNumber){
		// Chance is turnNumber times 10 out of 0-100 inclusive: turn 3 is true for 31 of 101
		// rolls, turn 10 or higher is always true, and turn 0 is true only on a roll of 0.
		int chance = turnNumber * 10;	
		int rand = UnityEngine.Random.Range(0, 101);
		return rand <= chance? true : false;
	}

	// Special Dispensation to owners of the Founders Pack
	public static void CheckCookieFounder(){
		DragonDefinition cookie = DataManager.player.DragonsOwned.Where(x=>x.ID==13).FirstOrDefault();

		// Acts only when the dragon with ID 13 is not owned and isFounder is set. It then sets
		// MyShareCount, saves the options, purchases the dragon and posts a news flash.
		if (cookie == null && DataManager.Options.isFounder)
		{
			DataManager.Options.MyShareCount = 100;
			DataManager.SaveOptions();
			DataManager.player.PurchaseDragon(13);
			EventManager.NewsFlash("You unlocked Krumblor, The Cookie Dragon!");
		}
	}
}
