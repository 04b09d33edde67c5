/*
 * Loads the game's core upgrade and gem data, its dragon list and the player's saved state at
 * startup, holds them in static fields for other scenes, and saves the player on a timer and on
 * demand. There are two storage paths, chosen by useprefs. One reads text from the web or
 * Resources and keeps state in PlayerPrefs. The other copies bundled files and a Player database
 * into persistentDataPath and goes through DBManager. Both paths then load options and state, seed
 * starter dragons for new players, build the upgrade lookup, merge saved progress into CoreData,
 * and end in playvid, which loads the game scene. Static events let static methods reach the live
 * instance's coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dragons.Definitions;
using Dragons.Logic;
using JsonFx.Json;
using System.IO;

/// <summary>
/// Survives scene loads. The static fields carry data between scenes, while the instance runs the
/// coroutines and handles the event callbacks.
/// </summary>
public class DataManager : MonoBehaviour {
	
	/// <summary>
	/// In minutes: saveGame multiplies it by 60, so a value of 2 waits 120 seconds between
	/// automatic saves.
	/// </summary>
	public float SaveGameFrequency;
	/// <summary>
	/// In hours: LoadGPOFromAppStart credits at most OfflineTime * 3600 seconds of time away.
	/// </summary>
	public float OfflineTime;
	/// <summary>
	/// reset wipes saved data during startup. loadLocalData picks Resources over the web, and only
	/// on the PlayerPrefs path.
	/// </summary>
	public bool reset, loadLocalData;
	private const string DRAGONS_URL = "http://www.content.example/Content/DragonGame/DragonList.txt";
	private const string GAMEDATA_URL = "http://www.content.example/Content/DragonGame/GameData.txt";
	/// <summary>
	/// Sentinel that onLoadedGameDataWeb compares loadedGameData against, to tell whether any game
	/// data text arrived.
	/// </summary>
	private static string EMPTY = "EMPTY";
	
	public static PlayerStats player = new PlayerStats();
	public static GameData CoreData = new GameData();
	public static DragonData Dragons = new DragonData();
	public static AllOptions Options = new AllOptions();
	public static Various DynData = new Various();
	/// <summary>
	/// Keeps the last loaded GameData, so UpdateCoreTransition can point CoreData back at it.
	/// </summary>
	private static GameData innerCore = new GameData();
	/// <summary>
	/// FirstLoad is cleared once game data is deserialized or a GameData pref exists. localLoad
	/// copies loadLocalData so the dragon-loading step uses the same source as the game-data step.
	/// </summary>
	public static bool FirstLoad = true, localLoad = false;
	/// <summary>
	/// Selects storage: true uses PlayerPrefs with web or Resources text; false uses files in
	/// persistentDataPath plus DBManager.
	/// </summary>
	private static bool useprefs = false;
	/// <summary>
	/// SavingData is true while SaveState runs, and saveGame and ForceSaveCheck wait on it.
	/// InSaveCheck stops forcesave from starting a second ForceSaveCheck.
	/// </summary>
	public static bool PauseSave = false, SavingData = false, InSaveCheck = false, RanGPO = true;
	/// <summary>
	/// Last pause status seen, so OnApplicationPause acts only when the status changes.
	/// </summary>
	public bool p = false;
	private bool copytoDB;
	/// <summary>
	/// Flipped on every SaveState.
	/// </summary>
	public static bool SendScore = false;
	/// <summary>
	/// Maps each upgrade ID to its index in CoreData.Upgrades; createlookup rebuilds it.
	/// </summary>
	public static Hashtable UpgradeLookup = new Hashtable();
	
	private static string loadedGameData = "EMPTY";
	private static string loadedDragons = "EMPTY";
	private static string GAME_SCENE = "CoreGame";
	private static string GAME_SPLASH = "SplashScreen";
	/// <summary>
	/// Set by ResetData before the splash scene reloads; the next Start turns it into reset and
	/// clears it, so it applies once.
	/// </summary>
	public static bool RESET_MODE = false;
	/// <summary>
	/// Set when resetting, on a first install on the file path, or when no usable saved player
	/// exists. startForDevice then calls hardcode to give starter dragons.
	/// </summary>
	private static bool usehardcode = false;
	
	private int AdsLimit = 10;
	/// <summary>
	/// ranvid becomes true once StartCoroutinesNow runs, so pause saves and offline earnings only
	/// happen after the game has started.
	/// </summary>
	public static bool ranvid = false, isReady = false;

	public delegate void stopR();
	/// <summary>
	/// Static events let static StopAll and Restart reach whichever instance subscribed in
	/// OnEnable.
	/// </summary>
	public static event stopR stopREvent;

	public delegate void restart ();
	public static event restart restartEvent;

	void Start(){
		// Keeps this object, and with it the running coroutines, alive when playvid loads the game
		// scene.
		DontDestroyOnLoad(gameObject);
		
		innerCore = new GameData();
		
		
		// Consumes the one-shot reset request left by ResetData.
		if(RESET_MODE){
			reset = true;
			RESET_MODE = false;
		}
		
		// The PlayerPrefs path loads asynchronously through loadJSON; the device path runs
		// synchronously in startForDevice.
		if(useprefs){
			localLoad = loadLocalData;
			if(!loadLocalData){
				StartCoroutine(loadJSON(GAMEDATA_URL));	
			}
			else{
				loadLocalGameData();
			}
		}
		else{
			startForDevice();
		}
	}
	
	void Update(){
		
	}

	void OnEnable(){
		// Subscriptions are paired with the removals in OnDisable, so a disabled or destroyed
		// instance no longer receives events.
		EventManager.dm_savegameEvent += forcesave;
		uCoreEvent += UpdateCoreTransition;
		StartCosEvent += StartCoroutinesNow;
		stopREvent += stopitall;
		restartEvent += startForDevice;
	}

	void OnDisable(){
		EventManager.dm_savegameEvent -= forcesave;
		uCoreEvent -= UpdateCoreTransition;
		StartCosEvent -= StartCoroutinesNow;
		stopREvent -= stopitall;
		restartEvent -= startForDevice;
	}
	
	void OnApplicationQuit(){
		
		// An index of -1 means there is no active owned dragon; the guard keeps the list index in
		// range.
		if(player.OwnedDragonIndex > -1){
			player.DragonsOwned[player.OwnedDragonIndex].LastActive = DateTime.UtcNow.Ticks;
		}
		player.PauseDragonGPO();
		// Stops the save coroutines before the final SaveState, so no timed save runs alongside
		// it.
		StopCoroutine("saveGame");
		StopCoroutine("ForceSaveCheck");
		SaveState();
	}
	
	void OnApplicationPause(bool pauseStatus){
		// Coming back from pause: credits offline earnings, but only after the game has started.
		if(p && !pauseStatus){
			if(ranvid){
				StartCoroutine("LoadGPOFromAppStart");
			}	
		}
		// Going to the background: stamps the active dragon and the play time, pauses GPO and
		// saves. It needs an owned dragon and a started game.
		if(!p && pauseStatus){
			if(ranvid){
				if(player.OwnedDragonIndex > -1){
					player.DragonsOwned[player.OwnedDragonIndex].LastActive = DateTime.UtcNow.Ticks;
					player.PauseDragonGPO();
					player.TimeLastPlayed = DateTime.UtcNow.Ticks;
					SaveState ();
				}
			}
		}
		p = pauseStatus;
	}
	
	public static void StopAll(){
		stopREvent();
	}
	
	void stopitall(){		
		StopAllCoroutines();
		Debug.Log("Stopped routines");
	}
	public static void Restart(){
		restartEvent();
	}
	
	/*********************************
		Coroutines 
	*********************************/
	// For automatically saving the game.
	public delegate void StartCos();
	
	public static event StartCos StartCosEvent;
	
	/// <summary>
	/// Called once the game is ready, to start autosaving and offline earnings; the null check
	/// skips the call when nothing has subscribed.
	/// </summary>
	public static void SetPlayVid(){
		if(StartCosEvent != null){
			StartCosEvent();	
		}
	}
	
	void StartCoroutinesNow(){
		
		ranvid = true;
		StartCoroutine("saveGame");
		// Credits the time away since the last saved TimeLastPlayed when the game starts.
		StartCoroutine("LoadGPOFromAppStart");
		
	}
	
	/// <summary>
	/// Waits the interval, then waits out any save in progress, saves, and starts a fresh copy of
	/// itself by name. Because each step is started by name, StopCoroutine("saveGame") can cancel
	/// the whole chain.
	/// </summary>
	IEnumerator saveGame() {
		float newtime = SaveGameFrequency * 60f;
			
		yield return new WaitForSeconds(newtime);
		while(SavingData)
			yield return null;
		
		SaveState();
		StartCoroutine("saveGame");
	}
	
	/// <summary>
	/// Cancels the pending timed save, saves at once, then restarts the timer from zero.
	/// InSaveCheck is set across the whole wait.
	/// </summary>
	IEnumerator ForceSaveCheck(){
		InSaveCheck = true;
		StopCoroutine("saveGame");
		
		while(SavingData)
			yield return null;
		
		SaveState();
		
		InSaveCheck = false;
		
		StartCoroutine("saveGame");
	}
	
	/// <summary>
	/// Triggered by EventManager's save event; calls are ignored while a check is already running.
	/// </summary>
	void forcesave() {
		if(!InSaveCheck)
			StartCoroutine("ForceSaveCheck");
	}
	
	// Save Player State to Game State SETTING IN THE PLAYERSTATS CLASS.
	public static void SaveState() {
		// The timestamp is set first so that both storage paths save it. On the device path only
		// the current dragon and the time are passed to DBManager, and a failure is logged, not
		// thrown.
		player.TimeLastPlayed = DateTime.UtcNow.Ticks;
		SavingData = true;
		if(!useprefs){
			try{
				DBManager.SavePlayer(player.CurrentDragon, player.TimeLastPlayed);
			}catch(Exception ex){
				Debug.Log (ex.Message+" / "+ex.StackTrace);
			}
		}
		else{
			string SaveIT = JsonWriter.Serialize(player.ReturnStats());
			PlayerPrefs.SetString("GameState", SaveIT);
			
			PlayerPrefs.Save();
		}
		
		// SavingData is cleared only at the end, so waiting coroutines resume after the write.
		SendScore = !SendScore;
		SavingData = false;
		
	}
	
	public static void SaveOptions() {
	
		// Both branches serialize the whole options object. The file branch overwrites
		// GameOptions.data each time.
		if(!useprefs){
			string destination = Application.persistentDataPath + "/GameOptions.data";
			var SaveIT = JsonWriter.Serialize(Options.ReturnOptions());
			using (var writerOptions = new StreamWriter(destination)) {
				writerOptions.Write(SaveIT);
			}
		}
		else{
			string SaveIT = JsonWriter.Serialize(Options.ReturnOptions());
			PlayerPrefs.SetString("GameOptions", SaveIT);
			
			PlayerPrefs.Save();
		}
				
	}
	

	

	
	/*********************************
		JSON
	*********************************/
	
	private IEnumerator loadJSON(string jsonUrl){
		// A random query value is added so each request gets a different URL.
		WWW www = new WWW(jsonUrl + "?rand="+ UnityEngine.Random.Range(0f, 1000f));
		yield return www;

		// On error the message is logged and neither handler runs, so the load chain goes no
		// further.
		if(!String.IsNullOrEmpty(www.error))
		{

			Debug.Log(www.error);	
		}
		else{
			// Matches the URL constants: game data arrives first, and its handler then requests
			// the dragon list.
			switch(jsonUrl){
				case GAMEDATA_URL:
					loadedGameData = www.text;
					onLoadedGameDataWeb();
					break;
				case DRAGONS_URL:
					loadedDragons = www.text;
					Debug.Log("Loaded Dragons: " + loadedDragons);
					onLoadedDragonsWeb();
					break;
			}	
		}
	}
	
	/// <summary>
	/// Same result as the web load but reads the bundled text; if the asset is missing, nothing
	/// further runs.
	/// </summary>
	private void loadLocalGameData(){
		TextAsset file = (TextAsset)Resources.Load ("data/GameData");
		if(file != null){
			loadedGameData = file.text;
			onLoadedGameDataWeb();	
		}
	}
	
	private void loadLocalDragons(){
		TextAsset file = (TextAsset)Resources.Load ("data/DragonList");
		if(file != null){
			loadedDragons = file.text;
			onLoadedDragonsWeb();	
		}
	}
	
	public static void SetWebUserID(bool forceSave = false){
	}
	
	public static void SaveWebScore(bool force=false){
	}
	
	void onLoadedGameDataWeb(){
		
		// Parses only when text has arrived. innerCore shares the parsed object.
		if(loadedGameData != EMPTY){		
				CoreData = new GameData();
				CoreData = JsonReader.Deserialize<GameData>(loadedGameData);
				innerCore = CoreData;
				FirstLoad = false;
		}
		
		// A reset clears the saved data, state and options keys before the checks below read them.
		if(reset){
			if(PlayerPrefs.HasKey("GameData")){
				PlayerPrefs.DeleteKey("GameData");	
			}
			if(PlayerPrefs.HasKey("GameState")){
				PlayerPrefs.DeleteKey("GameState");	
			}
			if(PlayerPrefs.HasKey("GameOptions")){
				PlayerPrefs.DeleteKey("GameOptions");	
			}
			PlayerPrefs.Save();
		}
		
		// No saved state means the player is new, so reset makes onLoadedDragonsWeb seed starter
		// dragons.
		if(!PlayerPrefs.HasKey("GameState")){
			reset = true;
		}
		
		if(PlayerPrefs.HasKey("GameData")){
			FirstLoad = false;	
		}
		
		
		// The dragon list comes from the same source, web or Resources, as the game data.
		if(!localLoad){
			StartCoroutine(loadJSON(DRAGONS_URL));
		}
		else{
			loadLocalDragons();
		}
		
	}
	
	private void onLoadedDragonsWeb(){
		// The order matters: options and state must load before hardcode adds dragons to the
		// player that LoadState created. PopulateDragonList and createlookup then see the final
		// lists, and UpdateCore merges progress only for existing saves.
		Dragons = new DragonData();
		Dragons = JsonReader.Deserialize<DragonData>(loadedDragons);
		
		checkFreshInstall();

		
		loadOptions();
		LoadState();		
		
		if(reset){
			hardcode();
		}

		
		player.PopulateDragonList();	
		createlookup();
			
		if(!reset){
			UpdateCore();
		}
		StartCoroutine("playvid");
	}
	
	IEnumerator playvid(){
		// Waits a frame and then for the end of frame before the intro plays.
		yield return null;
		yield return new WaitForEndOfFrame();
		// The intro plays only while ShowIntro is set; clearing it and saving at once means it
		// plays only the first time.
		if(Options.ShowIntro){
			Handheld.PlayFullScreenMovie("intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
			Options.ShowIntro = false;
			SaveOptions();
		}
		
		yield return null;
		
		// Loads the game scene whether or not the intro played.
		Application.LoadLevelAsync(GAME_SCENE);
		
		
	}
	
	/*********************************
		DATA MANAGEMENT 2
	*********************************/
	
	private void writeDBFile(){
		// Copies the bundled Player database from streaming assets to persistentDataPath. Reading
		// it through WWW also works where streaming assets are packed inside the app.
		string path = Application.persistentDataPath + "/Player";
		try{
			WWW copyDB = new WWW(Application.streamingAssetsPath+ "/Player");
			while(!copyDB.isDone){}
			File.WriteAllBytes(path, copyDB.bytes);
		}catch(Exception ex){
			Debug.Log ("ERROR:"+ex.ToString());
		}
	}
	
	private void startForDevice(){
		
		Debug.Log ("start for device");
		string destinationState = Application.persistentDataPath + "/GameState.data";
		string destinationData = Application.persistentDataPath + "/GameData.data";
		string destinationDragon = Application.persistentDataPath + "/DragonData.data";
		string destinationOptions = Application.persistentDataPath + "/GameOptions.data";
		string destinationDB = Application.persistentDataPath + "/Player";

		// A reset deletes every persisted data file and the database, then copies a fresh database
		// and flags starter dragons.
		if(reset){
			//DELETE the files
			if(File.Exists(destinationData)){
				File.Delete(destinationData);	
			}
			if(File.Exists(destinationDragon)){
				File.Delete(destinationDragon);	
			}
			if(PlayerPrefs.HasKey("GameState")){
				PlayerPrefs.DeleteKey("GameState");	
			}
			if(File.Exists(destinationState)){
				File.Delete (destinationState);	
			}
			if(File.Exists(destinationOptions)){
				File.Delete(destinationOptions);	
			}
			if(File.Exists(destinationDB)){
				File.Delete(destinationDB);	
			}
			writeDBFile();
			usehardcode = true;
			
		}
		else{
			// Without a reset, the database is copied only if no copy exists, so a saved player is
			// kept.
			if(!File.Exists(destinationDB)){
				writeDBFile();
			}
			copytoDB = true;
		}
		
		// The connection must be open before LoadState checks DBManager.hasPlayerAccount.
		DBManager.OpenConnection();
		
		// Core data and dragons load before checkFreshInstall and LoadState because hardcode reads
		// both.
		LoadCoreData();    
		LoadDragons();
		
		checkFreshInstall();
		
		LoadState();
		
		
		loadOptions();
		
		if(usehardcode){
			hardcode();
		}
		player.PopulateDragonList();	
		
		// Runs after PopulateDragonList and before createlookup, so a newer bundled GameData is
		// what gets indexed and merged.
		IsUpdated();
		createlookup();
		
		if(!reset){
			UpdateCore();
		}
		StartCoroutine("playvid");
	}
	
	private void createlookup(){
		// Hashtable.Add throws on a duplicate key, so upgrade IDs must be unique. Example: IDs 5
		// and 9 at positions 0 and 1 map as 5→0 and 9→1.
		UpgradeLookup = new Hashtable();
		for(int i = 0; i < CoreData.Upgrades.Count; i ++){
			UpgradeLookup.Add(CoreData.Upgrades[i].ID, i);
		}
		
	}
	
	public delegate void uCore();
	
	public static event uCore uCoreEvent;
	
	/// <summary>
	/// Points CoreData back at the last loaded data and reapplies the player's progress to it.
	/// </summary>
	public void UpdateCoreTransition(){
		CoreData = new GameData();
		CoreData = innerCore;
		UpdateCore();
	}
	
	public static void UpdateCoreEvent(){
		
	}
	
	/// <summary>
	/// Copies the player's saved progress onto the matching CoreData entries, found by ID; saved
	/// entries with no match are skipped. Each upgrade list copies slightly different fields.
	/// </summary>
	public void UpdateCore(){
		// SCAN THROUGH EACH UPGRADE
		for(int q = 0; q < player.UpgradesNormal.Count; q++){
			
			int PlayerLibIndex = CoreData.Upgrades.FindIndex(x => x.ID == player.UpgradesNormal[q].ID);
			if(PlayerLibIndex > -1){
				
				// For normal upgrades, GPS is only ever zeroed; a nonzero saved GPS leaves the
				// definition's value. Example: saved GPS 0 makes the definition's GPS 0; saved GPS
				// 3 keeps the definition's value. They also copy CurrentSPC, which the other lists
				// do not.
				if(player.UpgradesNormal[q].GPS == 0f){
					CoreData.Upgrades[PlayerLibIndex].GPS = 0f;	
				}
				CoreData.Upgrades[PlayerLibIndex].GPO = player.UpgradesNormal[q].GPO;
				CoreData.Upgrades[PlayerLibIndex].CurrentCost = player.UpgradesNormal[q].CurrentCost;
				CoreData.Upgrades[PlayerLibIndex].UStatus = player.UpgradesNormal[q].UStatus;
				CoreData.Upgrades[PlayerLibIndex].DType = player.UpgradesNormal[q].DType;
				CoreData.Upgrades[PlayerLibIndex].QuantityOwned = player.UpgradesNormal[q].QuantityOwned;
				CoreData.Upgrades[PlayerLibIndex].CurrentSPC = player.UpgradesNormal[q].CurrentSPC;
			}
	
		}
		
		for(int q = 0; q < player.UpgradesSpecial.Count; q++){
			
			int PlayerLibIndex = CoreData.Upgrades.FindIndex(x => x.ID == player.UpgradesSpecial[q].ID);
			if(PlayerLibIndex > -1){
				CoreData.Upgrades[PlayerLibIndex].GPS = player.UpgradesSpecial[q].GPS;
				CoreData.Upgrades[PlayerLibIndex].GPO = player.UpgradesSpecial[q].GPO;
				CoreData.Upgrades[PlayerLibIndex].CurrentCost = player.UpgradesSpecial[q].CurrentCost;
				CoreData.Upgrades[PlayerLibIndex].UStatus = player.UpgradesSpecial[q].UStatus;
				CoreData.Upgrades[PlayerLibIndex].DType = player.UpgradesSpecial[q].DType;
				CoreData.Upgrades[PlayerLibIndex].QuantityOwned = player.UpgradesSpecial[q].QuantityOwned;
				// Only special upgrades that are owned have their rates recalculated.
				if(CoreData.Upgrades[PlayerLibIndex].QuantityOwned > 0){
					player.calculateUpgradeRates(CoreData.Upgrades[PlayerLibIndex]);	
				}
			}
	
		}
		// SCAN THROUGH EACH UPGRADE
		for(int q = 0; q < player.UpgradesClick.Count; q++){
			
			int PlayerLibIndex = CoreData.Upgrades.FindIndex(x => x.ID == player.UpgradesClick[q].ID);
			if(PlayerLibIndex > -1){
				CoreData.Upgrades[PlayerLibIndex].GPS = player.UpgradesClick[q].GPS;
				CoreData.Upgrades[PlayerLibIndex].GPO = player.UpgradesClick[q].GPO;
				CoreData.Upgrades[PlayerLibIndex].CurrentCost = player.UpgradesClick[q].CurrentCost;
				CoreData.Upgrades[PlayerLibIndex].UStatus = player.UpgradesClick[q].UStatus;
				CoreData.Upgrades[PlayerLibIndex].DType = player.UpgradesClick[q].DType;
				CoreData.Upgrades[PlayerLibIndex].QuantityOwned = player.UpgradesClick[q].QuantityOwned;
				
			}
	
		}
		// SCAN THROUGH EACH UPGRADE
		for(int q = 0; q < player.UpgradesGPO.Count; q++){
			
			int PlayerLibIndex = CoreData.Upgrades.FindIndex(x => x.ID == player.UpgradesGPO[q].ID);
			if(PlayerLibIndex > -1){
				CoreData.Upgrades[PlayerLibIndex].GPS = player.UpgradesGPO[q].GPS;
				CoreData.Upgrades[PlayerLibIndex].GPO = player.UpgradesGPO[q].GPO;
				CoreData.Upgrades[PlayerLibIndex].CurrentCost = player.UpgradesGPO[q].CurrentCost;
				CoreData.Upgrades[PlayerLibIndex].UStatus = player.UpgradesGPO[q].UStatus;
				CoreData.Upgrades[PlayerLibIndex].DType = player.UpgradesGPO[q].DType;
				CoreData.Upgrades[PlayerLibIndex].QuantityOwned = player.UpgradesGPO[q].QuantityOwned;
				
			}
	
		}
		
		for(int q = 0; q < player.Gems.Count; q++){
			
			int PlayerLibIndex = CoreData.Gems.FindIndex(x => x.ID == player.Gems[q].ID);
			if(PlayerLibIndex > -1){
				CoreData.Gems[PlayerLibIndex].ClickRate = player.Gems[q].ClickRate;
				CoreData.Gems[PlayerLibIndex].Upgrades = player.Gems[q].Upgrades;
				
			}
	
		}
		
		
		// Marks each condition ID the player has met on its upgrade. An unknown upgrade or
		// condition ID is ignored.
		for(int i = 0; i < player.Conditions.Count; i ++){
			int UpgradeLibIndex = CoreData.Upgrades.FindIndex(x => x.ID == player.Conditions[i].upgradeID);
			if(UpgradeLibIndex > -1){
				for(int q = 0; q < player.Conditions[i].CID.Count; q ++){
					int ConditionIndex = CoreData.Upgrades[UpgradeLibIndex].Conditions.FindIndex(x => x.ID == player.Conditions[i].CID[q]);
					if(ConditionIndex > -1){
						CoreData.Upgrades[UpgradeLibIndex].Conditions[ConditionIndex].ConditionMet = true;	
					}
				}
			}
		}
		
		// Recalculates after all the merges so that dragon GPS reflects the updated upgrades.
		for(int q =  0; q < player.DragonsOwned.Count; q ++){
			player.calculateDragonGPS(player.DragonsOwned[q].ID, -1);	
		}
		
	}
	
	/*********************************
		LOADING
	*********************************/
	public static void loadOptions() {
		// Starts from default options and replaces them with the saved ones when found.
		Options = new AllOptions();
		bool resetted = false;
		if(useprefs){
			if(PlayerPrefs.HasKey("GameOptions")){
				OptionDefinition TempOption = JsonReader.Deserialize<OptionDefinition>(PlayerPrefs.GetString("GameOptions"));
				Options = new AllOptions(TempOption);
				resetted = true;		
			}
		}
		else{
			string destination = Application.persistentDataPath + "/GameOptions.data";
			if (File.Exists(destination)){
				Options = new AllOptions(JsonReader.Deserialize <OptionDefinition>(File.ReadAllText (destination)));
				resetted = true;
			}
		}
		// When no saved options exist, the defaults are written so the next load finds a file or
		// key.
		if(!resetted){
			SaveOptions();	
		}
	}
	
	/// <summary>
	/// Writes an install marker once. Only on the file path does a missing marker also flag starter
	/// dragons.
	/// </summary>
	private void checkFreshInstall() {
		FreshInstallData Temp = new FreshInstallData();
		Temp.Installed = true;
		Temp.InstallDate = DateTime.Now;
		if(useprefs){
			if(!PlayerPrefs.HasKey("FreshState")){
				var SaveTemp = JsonWriter.Serialize(Temp);
				PlayerPrefs.SetString("FreshState", SaveTemp);
				
				PlayerPrefs.Save();
			}
		}
		else{
			string destination = Application.persistentDataPath + "/FreshState.data";
			if (!File.Exists(destination)){
				string destEmpty = Application.persistentDataPath + "/FreshState.data";
				EasySerializer.SerializeObjectToFile(Temp, destEmpty);
				usehardcode = true;
			}
		}
	}
	
	private void hardcode(){
		// The first dragon is always given, whatever its phase, and it becomes the current dragon.
		player.DragonsOwned.Add (Dragons.Dragons[0]);
		player.DragonsOwned[0].GPO = 0;
		if(!useprefs){
			// On the device path, the first dragon is also added to the database and reset there.
			EventManager.DB_addDragon(Dragons.Dragons[0]);
			EventManager.DB_resetDragon(Dragons.Dragons[0].ID);
		}
		// c holds the count, and the loop starts at 1 because index 0 was added above. Dragons
		// whose phase is Locked or ShareLock are skipped, and each dragon added starts with GPO 0.
		for(int c = Dragons.Dragons.Count, i = 1; i < c; i++){
			DragonDefinition d = Dragons.Dragons[i];
			if(d.Phase != DragonPhase.Locked && d.Phase != DragonPhase.ShareLock){
				player.DragonsOwned.Add(d);
				player.DragonsOwned[(player.DragonsOwned.Count - 1)].GPO = 0;
			}		
		}
		// The player starts with all the gems from CoreData, and the same list is written to the
		// database.
		player.Gems = CoreData.Gems;
		DBManager.AddAllGems(CoreData.Gems);
		
		player.CurrentDragon = player.DragonsOwned[0].ID;
	}

	IEnumerator LoadGPOFromAppStart(){
		// The time away is capped at OfflineTime hours. Example: with OfflineTime 8, ten hours
		// away counts as 28800 seconds, and two hours counts as 7200.
		TimeSpan ts = DateTime.UtcNow - new DateTime(player.TimeLastPlayed);
		float gpo = 0f;
		
		if(ts.TotalHours <= OfflineTime){
			float numSeconds = (float)ts.TotalSeconds;
			gpo = player.ResumedDragonGPO(numSeconds);
		}
		else{
			float numSeconds = OfflineTime * 60f * 60f;
			gpo = player.ResumedDragonGPO(numSeconds);
		}
		yield return null;
		// Delays the earnings label by a second so it shows after the scene is up.
		yield return new WaitForSeconds(1f);
		EventManager.ui_SpawnClickLabel(gpo, new Vector3(0f, DynData.LavaTopBounds, 0f));
	}
	
	public static void ResetData() {
		// Deletes the persisted files or prefs, then reloads the splash scene with RESET_MODE set,
		// so a new instance's Start performs the reset.
		if(!useprefs){
			string destinationOptions = Application.persistentDataPath + "/GameState.data";
			string destination = Application.persistentDataPath + "/GameData.data";
			string destinationOption = Application.persistentDataPath + "/GameOptions.data";
			string destinationDragon = Application.persistentDataPath + "/DragonData.data";
			string destinationFresh = Application.persistentDataPath + "/FreshState.data";
			
			if(PlayerPrefs.HasKey("GameState")){
				PlayerPrefs.DeleteKey("GameState");	
			}
			if(File.Exists(destination)){
				File.Delete(destination);	
			}
			if(File.Exists(destinationOptions)){
				File.Delete(destinationOptions);	
			}
			if(File.Exists(destinationOption)){
				File.Delete(destinationOption);	
			}
			if(File.Exists(destinationDragon)){
				File.Delete(destinationDragon);	
			}
			if(File.Exists(destinationFresh)){
				File.Delete(destinationFresh);	
			}
		}
		else{
			PlayerPrefs.DeleteKey("GameState");
			PlayerPrefs.DeleteKey("GameData");
			PlayerPrefs.DeleteKey("GameOptions");
			PlayerPrefs.Save();
		}
		RESET_MODE = true;
		// Destroys the object named DataManager so that the splash scene's instance runs Start
		// afresh.
		Destroy(GameObject.Find("DataManager"));
		Application.LoadLevel(GAME_SPLASH);
	}
	
	public static void LoadDragons(){
		// On the file path, the persisted copy wins; without one, the bundled list is parsed and
		// written out as the copy. On the prefs path Dragons stays a new, empty DragonData.
		Dragons = new DragonData();
		TextAsset file = (TextAsset)Resources.Load ("data/DragonList");
		if(!useprefs){
			string destination = Application.persistentDataPath + "/DragonData.data";
			if (File.Exists(destination)){
				Dragons = JsonReader.Deserialize <DragonData>(File.ReadAllText (destination));
			}
			else{	
				Dragons = JsonReader.Deserialize <DragonData>(file.text);
				using (var writerData = new StreamWriter(destination)) {
					writerData.Write(file.text);
				}
			}
		}
	}
	
	public static void LoadCoreData() {
		
		// Same pattern as LoadDragons on the file path. On the prefs path, a stored GameData pref
		// wins over the bundled text, and the chosen text is written back to the pref.
		TextAsset file = (TextAsset)Resources.Load ("data/GameData");
		CoreData = new GameData();
		if(!useprefs){
			string destination = Application.persistentDataPath + "/GameData.data";
			if (File.Exists(destination)){
				CoreData = JsonReader.Deserialize <GameData>(File.ReadAllText (destination));
			}
			else{	
				CoreData = JsonReader.Deserialize <GameData>(file.text);
				using (var writerData = new StreamWriter(destination)) {
					writerData.Write(file.text);
				}
			}
			innerCore = CoreData;
		}
		else{
			string txt = PlayerPrefs.HasKey("GameData") ? PlayerPrefs.GetString("GameData")	 : file.text;
		
			CoreData = JsonReader.Deserialize <GameData>(txt);
			PlayerPrefs.SetString("GameData", txt);
			PlayerPrefs.Save();
		}
	}
	// LOAD PLAYER STATE FROM GAMESTATE.DATA VIA XML/JSON.
	public static void LoadState() {
		// The local reset means a saved player was found. nonResetted means that player came from
		// the legacy state file and must be written to the database. Three outcomes: a database
		// account loads with no write; a legacy file with dragons is converted and sent to
		// DB_newPlayer with true; otherwise a new player is created, sent with false, and flagged
		// for starter dragons.
		player = new PlayerStats();
		PlayerDefinition Temp = new PlayerDefinition();
		bool reset = false, nonResetted = true;
		if(useprefs){
			if(PlayerPrefs.HasKey("GameState")){
				OldPlayerDefinition OldTemp = new OldPlayerDefinition();
				OldTemp = JsonReader.Deserialize <OldPlayerDefinition>(PlayerPrefs.GetString("GameState"));
				reset = true;
				Temp = new PlayerDefinition(OldTemp);
			}
		}
		else{

			bool hasDBAcct = false;
			hasDBAcct = DBManager.hasPlayerAccount;
			if(hasDBAcct){
				Temp = DBManager.ReturnPlayer();
				reset = true;
				nonResetted = false;
			}
			else{
				string destination = Application.persistentDataPath + "/GameState.data";
				if(File.Exists(destination)){
					OldPlayerDefinition OldTemp = new OldPlayerDefinition();
					OldTemp = JsonReader.Deserialize <OldPlayerDefinition>(File.ReadAllText(destination));
					
					Temp = new PlayerDefinition(OldTemp);
					// A legacy file with no dragon list, or an empty one, counts as no save.
					if(Temp != null){
						if(Temp.DragonsOwned != null){
							if(Temp.DragonsOwned.Count <= 0){
								nonResetted = false;	
							}
						}
						else{
							nonResetted = false;	
						}
					}
					else{
						nonResetted = false;	
					}
					if(nonResetted){
						reset = true;
					}
					else{
						Temp = new PlayerDefinition();
						usehardcode = true;
						reset = false;
					}
				}
				else{
					nonResetted = false;
					reset = false;
					usehardcode = true;	
				}
			}
		}
		if(reset){
			
			if(nonResetted && !useprefs){
				EventManager.DB_newPlayer(Temp, true);
			}
			
			player = new PlayerStats(Temp);
		}
		else{
			player = new PlayerStats();
			if(!useprefs){
				EventManager.DB_newPlayer(player, false);
			}
		}
		
	}
	
	public static bool IsUpdated(){
		// Compares the stored data versions with the bundled UpdateData. When a version is older,
		// it reloads the bundled data and overwrites the persisted copy. It returns true in every
		// case.
		bool res = true;
		
		float dragonVersion = 0, gamedataVersion = 0;
		TextAsset file = Resources.Load("data/UpdateData") as TextAsset;
		UpdateDefinition UDef = JsonReader.Deserialize<UpdateDefinition>(file.text);
		
		// A dragon version of 0 is read as 1.01. Example: a stored version of 0 against a bundled
		// version of 1.02 triggers the refresh.
		dragonVersion = Dragons.Version == 0 ? 1.01f : Dragons.Version;
		gamedataVersion = CoreData.Version;
		
		if(dragonVersion < UDef.DragonVersion){
			TextAsset file2 = (TextAsset)Resources.Load ("data/DragonList");
			string destination = Application.persistentDataPath + "/DragonData.data";
			Dragons = JsonReader.Deserialize <DragonData>(file2.text);
			using (var writerData = new StreamWriter(destination)) {
				writerData.Write(file2.text);
			}	
			
			// Owned dragons, matched by ID, take the new definition values; their progress fields
			// stay as saved.
			for(int i = 0; i < player.DragonsOwned.Count; i++){
				int index = Dragons.Dragons.FindIndex(x => x.ID == player.DragonsOwned[i].ID);
				if(index >= 0){
					player.DragonsOwned[i].MaxKeys = Dragons.Dragons[index].MaxKeys;
					player.DragonsOwned[i].GemID = Dragons.Dragons[index].GemID;
					player.DragonsOwned[i].Name = Dragons.Dragons[index].Name;
					player.DragonsOwned[i].LavaClickRate = Dragons.Dragons[index].LavaClickRate;
					player.DragonsOwned[i].LavaGravity = Dragons.Dragons[index].LavaGravity;
					player.DragonsOwned[i].KeyCost = Dragons.Dragons[index].KeyCost;
					player.DragonsOwned[i].RealCost = Dragons.Dragons[index].RealCost;
					player.DragonsOwned[i].DType = Dragons.Dragons[index].DType;
					player.DragonsOwned[i].Tint = Dragons.Dragons[index].Tint;
					player.DragonsOwned[i].description = Dragons.Dragons[index].description;
				}
			}
		
			player.PopulateDragonList();
			
			SaveState();
		}
		
		// Replaces CoreData with the bundled data; the caller's later UpdateCore puts the player's
		// progress back on it.
		if(gamedataVersion < UDef.CoreVersion){
			string destination = Application.persistentDataPath + "/GameData.data";
			TextAsset file2 = (TextAsset)Resources.Load ("data/GameData");
			CoreData = new GameData();
			CoreData = JsonReader.Deserialize <GameData>(file2.text);
			
			using(var writerData = new StreamWriter(destination)){
				writerData.Write(file2.text);	
			}
			innerCore = CoreData;
		}
		
		return res;
	}
	
	public static void SaveReceiptToOptions(string receipt){
		// Stores the receipt and saves the options at once, so it is persisted right away.
		Options.founderReceiptData = receipt;	
		SaveOptions();
	}
}
