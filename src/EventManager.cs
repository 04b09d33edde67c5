/*
 * Acts as a static message hub: every event is static, and each fire method checks whether the
 * event has subscribers, invokes it synchronously if so, and otherwise reports the missing
 * listener through logErrors. A few methods do more than forward. They read and change player
 * state through DataManager.player and chain several fire calls into one sequence, as with
 * hatching and evolving a dragon. Shared state lives in static fields here and on other classes:
 * initCloseMenus, uiMenuManager.IsUp, GamePlayManager.PauseCount and MenuButtonClick.currentType.
 * The order of those chained calls matters, because each step's listeners run before the next step
 * begins.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Dragons.Definitions;


/// <summary>
/// All members are static, so callers fire and subscribe through the class name without an
/// instance. A static event keeps a reference to every subscribed handler until it is removed,
/// including handlers on destroyed objects.
/// </summary>
public class EventManager : MonoBehaviour
{
	/// <summary>
	/// Because these are declared with the event keyword, only code inside this class can invoke
	/// them; outside code can only add or remove handlers, so every firing goes through the methods
	/// below.
	/// </summary>
	public static event gp_addcrackclick gp_addcrackclickEvent;
	public static event gp_setcrackclick gp_setcrackclickEvent;
	public static event gp_checkconditions gp_checkconditionsEvent;
	public static event gp_startspecial gp_startspecialEvent;
	public static event gp_specialclick gp_specialclickEvent;
	public static event gp_clickgem gp_clickgemEvent;
	public static event gp_enableGems gp_enableGemsEvent;
	public static event gp_setGemRate gp_setGemRateEvent;
	public static event gp_loadHatchedList gp_loadHatchedListEvent;
	public static event gp_setDragonPhase gp_setDragonPhaseEvent;
	public static event gp_switchDragon gp_switchDragonEvent;
	public static event gp_changeGem gp_changeGemEvent;
	public static event gp_analytics gp_analyticsEvent;
	public static event gp_loadScene gp_loadSceneEvent;
	public static event gp_transitionComplete gp_transitionCompleteEvent;

	//screen states
	public static event gp_setres gp_setresEvent;

	public static event gp_checksObj gp_checksObjEvent;
	/// <summary>
	/// Fired by gp_ResetOBJ, which does nothing at all when no handler is attached; most of the
	/// other fire methods log in that case.
	/// </summary>
	public static event gp_resetObj gp_resetObjEvent;
	public static event gp_setSObj gp_setSObjEvent;
	public static event gp_setdorder gp_setdorderEvent;

	public static event gp_setCurrent gp_setCurrentEvent;

	/// <summary>
	/// UI events: labels, screens, meters and camera effects are all driven from here rather than
	/// by direct references.
	/// </summary>
	public static event ui_disableLoader ui_disableLoaderEvent;
	public static event ui_setLoaderCam ui_setLoaderCamEvent;
	public static event ui_clickgemlbl ui_clickgemlblEvent;
	public static event ui_clickbonuslbl ui_clickbonuslblEvent;
	public static event ui_updatelblTransform ui_updatelblTransformEvent;
	public static event ui_updateMainLabels ui_updateMainLabelsEvent;
	public static event ui_updateLargeGemLabel ui_updateLargeGemLabelEvent;
	public static event ui_updateSmallGemLabel ui_updateSmallGemLabelEvent;
	public static event ui_updatepowermeter ui_updatepowermeterEvent;
	/// <summary>
	/// ui_ShowUIEvent and ui_ShowQuickUIEvent share the same argument shape but have separate
	/// subscriber lists; ui_CloseMenus only uses ui_ShowUIEvent.
	/// </summary>
	public static event ui_showui ui_ShowUIEvent;
	public static event ui_showquickui ui_ShowQuickUIEvent;
	public static event ui_killui ui_KillUIEvent;
	public static event ui_setSPC ui_setSPCEvent;
	public static event ui_slidescreen ui_SlideScreenEvent;

	public static event ui_toggle ui_ToggleEvent;
	public static event ui_wingTint ui_wingTintEvent;
	public static event ui_updateUpgrade ui_updateUpgradeEvent;


	public static event ui_hideAds ui_hideAdsEvent;
	public static event ui_showhideupgrade ui_showhideupgradeEvent;

	public static event dm_savegame dm_savegameEvent;
	public static event dm_freshinstall dm_freshinstallEvent;

	/// <summary>
	/// Both video events use the ui_showvideo delegate type, so the same handler method can be
	/// attached to either one.
	/// </summary>
	public static event ui_showvideo ui_showVideoEvent;
	public static event ui_showvideo ui_showFallbackVideoEvent;

	/// <summary>
	/// A missing handler for this event is reported with Debug.Log rather than logErrors, so it is
	/// not gated on a debug build.
	/// </summary>
	public static event ui_modalclicked ui_ModalClickedEvent;
	public static event ui_modalconfirmsetmessage ui_modalConfirmSetMessageEvent;

	public static event ui_bounceupgradeicon ui_bounceIconEvent;
	public static event ui_lightsoff ui_lightsOffEvent;

	public static event ui_shake ui_shakeEvent;

	/// <summary>
	/// The two camera events are fired by CameraPop and SetCamera, which do nothing when no handler
	/// is attached.
	/// </summary>
	public static event ui_popCamera ui_cameraRepositionEvent;
	public static event ui_setPopCamera ui_cameraSetEvent;

	public static event iap_purchaseProduct iap_purchaseProductEvent;

    public static event iap_restorePurchases iap_restorePurchasesEvent;

	public static event anim_startTransform anim_startTransformEvent;
	public static event anim_endTransform anim_endTransformEvent;
	public static event anim_revealDragon anim_revealDragonEvent;
	public static event anim_hideDragon anim_hideDragonEvent;

	public static event story_newsflash story_newsFlashEvent;
	public static event story_lavanews story_lavaNewsEvent;

	/// <summary>
	/// These three events share the parameterless fb_managerevent type. FBLoggedOut is silent when
	/// there is no subscriber, while the other two log.
	/// </summary>
	public static event fb_managerevent fb_friendsLoadedEvent;
	public static event fb_managerevent fb_globalLoadedEvent;
	public static event fb_managerevent fb_loggedOutEvent;

	/// <summary>
	/// Database events. Each one is fired by a matching DB_ method that forwards its arguments
	/// unchanged.
	/// </summary>
	public static event db_newPlayer db_newPlayerEvent;
	public static event db_keyInv db_keyInvEvent;
	public static event db_resetUpgrade db_resetUpgradeEvent;
	public static event db_resetDragon db_resetDragonEvent;
	public static event db_resetPlayer db_resetPlayerEvent;
	public static event db_resetGems db_resetGemsEvent;
	public static event db_resetUG db_resetUGEvent;
	public static event db_resetClick db_resetClickEvent;
	public static event db_addUpgrade db_addUpgradeEvent;
	public static event db_updateGPS db_updateGPSEvent;
	public static event db_updateClickRate db_updateClickRateEvent;
	public static event db_addDragon db_addDragonEvent;
	public static event db_setDragon db_setDragonEvent;
	public static event db_addCon db_addConEvent;


	/// <summary>
	/// On the first call, ui_CloseMenus only flips this to true and skips hiding screens. On every
	/// later call it hides the four menus. Example: the first call hides nothing, and the second
	/// hides ShopUpgrade, ShopSpecial, Options and Leaderboard, then sends "closewindows".
	/// </summary>
	static bool initCloseMenus = false;
	public static void gp_OnConditionMet(string eventname, string eventdata)
	{
		// Dispatches on the condition name, and names not listed fall through with no effect.
		// "Prestige" is matched but does nothing.
		switch (eventname) {
		case "Prestige":
			break;
		case "RunKeyChance":
			// eventdata must be an integer string. int.Parse throws FormatException on text like
			// "abc" and OverflowException beyond the int range, and neither is caught here.
			DataManager.player.RunKeyChance (int.Parse (eventdata), true);
			break;
		}
	}

	/// <summary>
	/// Builds a one-entry parameter map holding the current dragon id and passes it, with the given
	/// event name, to gp_LogAnalyticsEvent.
	/// </summary>
	private static void LogFlurryDragonPhaseEvent(string eventname){

		// The analytics subscribers run inside this try. Any exception from them, or from reading
		// DataManager.player, is swallowed and only reported in debug builds, so logging never
		// interrupts the calling sequence.
		try{
			Dictionary<string, string> dragonphaseparams = new Dictionary<string, string> ();
			dragonphaseparams ["idDragon"] = DataManager.player.CurrentDragon.ToString ();
			gp_LogAnalyticsEvent (eventname, dragonphaseparams);
		}catch(Exception ){
			logErrors ("Failed Flurry Log Dragon Phasse Event: "+eventname);
		}
	}

	//when upgrade purchased
	public static void gp_OnUpgradePurchase(string eventname, string eventdata)
	{
		// Dispatches on the upgrade event name, and unknown names are ignored. The three dragon
		// cases start with PauseGameplayGemCount and a menu close, so the gem labels are blank and
		// the menus are gone before any listener reacts to the phase change.
		switch (eventname) {

		// Hatch sequence: load the EggCrack list in replace mode, then set the phase. Because
		// isUpgrade is true, the phase is saved to player data first and the menus are closed
		// again if a phase listener exists. Next the crack count for the current dragon is reset
		// to 0, the dragon data and click value are reset, and the power meter is recalculated
		// from the reset values before the analytics log.
		case "hatchdragon":
			PauseGameplayGemCount ();
			if (uiMenuManager.IsUp)
				ui_CloseMenus ();
			// Here eventdata only appears in the debug log; it does not choose the dragon, which
			// always comes from DataManager.player.CurrentDragon.
			Debug.Log ("hatches: " + eventdata + " Dragon");
			gp_LoadHatchedList (DragonPhase.EggCrack, false);
			gp_SetDragonPhase (DataManager.player.CurrentDragon, DragonPhase.EggCrack, true);
			gp_SetCrackClick (0, DataManager.player.CurrentDragon);
			DataManager.player.ResetDragonData (DataManager.player.CurrentDragon);
			DataManager.player.ResetClickValue ();
			DataManager.player.SetPowerMeter ();
			LogFlurryDragonPhaseEvent (eventname);
			break;

		// Young-phase step. Unlike hatchdragon, there is no crack-count reset, and the
		// transformation animation is started after the data resets, so its listeners see the
		// reset values.
		case "hatchdragon2":
			PauseGameplayGemCount ();
			if (uiMenuManager.IsUp)
				ui_CloseMenus ();
			gp_LoadHatchedList (DragonPhase.Young, false);
			gp_SetDragonPhase (DataManager.player.CurrentDragon, DragonPhase.Young, true);
			DataManager.player.ResetDragonData (DataManager.player.CurrentDragon);
			DataManager.player.ResetClickValue ();
			StartTransformationAnimation ();
			DataManager.player.SetPowerMeter ();
			LogFlurryDragonPhaseEvent (eventname);
			break;

		// Adult-phase step. It passes append as true where the hatch cases pass false, and it
		// resets gems instead of dragon data and click value.
		case "evolvedragon":
			PauseGameplayGemCount ();
			if (uiMenuManager.IsUp)
				ui_CloseMenus ();
			Debug.Log ("evolves: " + eventdata + " Dragon");
			gp_LoadHatchedList (DragonPhase.Adult, true);
			gp_SetDragonPhase (DataManager.player.CurrentDragon, DragonPhase.Adult, true);
			DataManager.player.ResetGems ();
			StartTransformationAnimation ();
			DataManager.player.SetPowerMeter ();
			LogFlurryDragonPhaseEvent (eventname);
			break;
		case "upgradeKey":
			// Key count: the literal "key" means 1, and anything else is parsed as an integer.
			// Example: "key" adds 1 and "5" adds 5 through UpdateMathType.Plus. A non-numeric
			// value other than "key" throws here before any keys are added.
			int keyAmount = (eventdata == "key")?1:int.Parse (eventdata);
			DataManager.player.UpdateKeyInventory (UpdateMathType.Plus, keyAmount);
			// Uses the dragon-phase logging helper, so the key event is logged with the current
			// dragon id as its only parameter.
			LogFlurryDragonPhaseEvent (eventname);
			break;
		}
	}
	/// <summary>
	/// Sets GamePlayManager.PauseCount and sends empty strings to both gem labels. Nothing in this
	/// class sets the flag back to false.
	/// </summary>
	public static void PauseGameplayGemCount(){
		GamePlayManager.PauseCount = true;
		ui_UpdateLargeLabel (string.Empty);
		ui_UpdateSmallLabel (string.Empty);
	}

	//when new story page is displayed
	public static void gp_OnStoryDisplayed(string eventname, string eventdata)
	{
		// Every story name, including the empty one, reaches a bare break, so this method
		// currently has no effect.
		switch (eventname) {
		case "": break;
		default: break;
		}
	}

	public static void gp_OnAchievementRecieved(string eventname, string eventdata)
	{
		// Like the story handler, every achievement name reaches a bare break and nothing happens.
		switch (eventname) {
		case "": break;
		default: break;
		}
	}

	#region static methods used to fire Events
	/// <summary>
	/// Shared pattern: invoking a multicast event runs its handlers in the order they subscribed,
	/// on the caller's thread, before returning. An exception thrown by a handler skips the
	/// remaining handlers and propagates to the caller.
	/// </summary>
	public static void gp_SetCrackClick(int amount, int id)
	{
		if (gp_setcrackclickEvent != null) {
			gp_setcrackclickEvent.Invoke (amount, id);
		} else {
			logErrors ("gp_setcrackclickEvent : null");
		}
	}
	public static void gp_AddCrackClick(int id)
	{
		if (gp_addcrackclickEvent != null) {
			gp_addcrackclickEvent.Invoke (id);
		} else {
			logErrors ("gp_addcrackclickEvent : null");
		}
	}
	/// <summary>
	/// skipConditionOnly is always passed explicitly, so the delegate's own default is never used
	/// through this path.
	/// </summary>
	public static void gp_CheckConditions(UpgradeDefinition upgrade, bool skipConditionOnly = false)
	{
		if (gp_checkconditionsEvent != null) {
			gp_checkconditionsEvent.Invoke (upgrade, skipConditionOnly);
		} else {
			logErrors ("gp_checkconditionsEvent : null");
		}
	}
	public static void gp_ClickGem(int gemid, Vector3 location)
	{
		if (gp_clickgemEvent != null) {
			gp_clickgemEvent.Invoke (gemid, location);
		} else {
			logErrors ("gp_clickgemEvent : null");
		}
	}
	public static void gp_StartSpecialDrop()
	{
		if (gp_startspecialEvent != null) {
			gp_startspecialEvent.Invoke ();
		} else {
			logErrors ("gp_startspecialEvent : null");
		}
	}
	public static void gp_AddSpecialClick()
	{
		if (gp_specialclickEvent != null) {
			gp_specialclickEvent.Invoke ();
		} else {
			logErrors ("gp_specialclickEvent : null");
		}
	}
	public static void gp_EnableBackgroundGems(DragonType dtype)
	{
		if (gp_enableGemsEvent != null) {
			gp_enableGemsEvent.Invoke (dtype);
		} else {
			logErrors ("gp_enableGemsEvent : null");
		}
	}
	public static void gp_SetGemDropRate(DragonType dtype, float rate)
	{
		if (gp_setGemRateEvent != null) {
			gp_setGemRateEvent.Invoke (dtype, rate);
		} else {
			logErrors ("gp_setGemRateEvent : null");
		}
	}
	/// <summary>
	/// Fires no event. It calls player data directly, so anything reacting to a purchase has to be
	/// triggered from inside PurchaseUpgrade.
	/// </summary>
	public static void gp_PurchaseUpgrade(int upgradeid)
	{
	
		DataManager.player.PurchaseUpgrade (upgradeid);
	}

	public static void gp_LoadHatchedList(DragonPhase dphase, bool append)
	{
		if (gp_loadHatchedListEvent != null) {
			gp_loadHatchedListEvent.Invoke (dphase, append);
		} else {
			logErrors ("gp_loadHatchedListEvent : null");
		}
	}

	public static void gp_SetDragonPhase(int id, DragonPhase dphase, bool isUpgrade = true)
	{
		// When isUpgrade is true, player data records the new phase even if no listener is
		// attached. With false, the method only notifies listeners, for example when data already
		// holds the phase.
		if (isUpgrade)
			DataManager.player.SetDragonPhase (id, dphase);
		if (gp_setDragonPhaseEvent != null) {
			// The menus are closed before listeners run, so a phase-change handler never starts
			// with a shop or options screen still showing.
			ui_CloseMenus ();
			gp_setDragonPhaseEvent.Invoke (id, dphase);
			// Set after the invoke, so handlers still see the previous menu type while they run.
			MenuButtonClick.currentType = MenuButtonClick.menuType.CloseWindows;
		} else {
			logErrors ("gp_setDragonPhaseEvent : null");
		}
	}

	/// <summary>
	/// parameters may be null, which is the default, and isTimed defaults to false; both are
	/// forwarded as given.
	/// </summary>
	public static void gp_LogAnalyticsEvent(string eventName, Dictionary<string, string> parameters = null, bool isTimed = false)
	{
		if (gp_analyticsEvent != null) {
			gp_analyticsEvent.Invoke (eventName, parameters, isTimed);
		} else {
			logErrors ("gp_analyticsEvent: null");
		}
	}

	public static void gp_SetResEvent(bool ishighres)
	{
		if (gp_setresEvent != null) {
			gp_setresEvent.Invoke (ishighres);
		} else {
			logErrors ("gp_setresEvent : null");
		}
	}

	/// <summary>
	/// Unlike its neighbours, this method has no else branch, so a missing listener goes unreported
	/// even in debug builds.
	/// </summary>
	public static void gp_ResetOBJ(int id)
	{
		if (gp_resetObjEvent != null) {
			gp_resetObjEvent.Invoke (id);

		}
	}

	public static void gp_CheckForOBJ(int id)
	{
		if (gp_checksObjEvent != null) {
			gp_checksObjEvent.Invoke (id);
		} else {
			logErrors ("gp_checksObjEvent : null");
		}
	}
	public static void gp_SetOBJ(int id, GameObject g)
	{
		if (gp_setSObjEvent != null) {
			gp_setSObjEvent.Invoke (id, g);
		} else {
			logErrors ("gp_setSObjEvent : null");
		}
	}

	/// <summary>
	/// Forwards an id, a dorder value and the upgrade type, unchanged, to whatever orders the
	/// display.
	/// </summary>
	public static void gp_SetdORDER(int id, int dorder, UpgradeType ut)
	{
		if (gp_setdorderEvent != null) {
			gp_setdorderEvent.Invoke (id, dorder, ut);
		} else {
			logErrors ("gp_setdorderEvent : null");
		}
	}

	public static void gp_SetCurrent(bool isclick, int i)
	{
		if (gp_setCurrentEvent != null) {
			gp_setCurrentEvent.Invoke (isclick, i);
		} else {
			logErrors ("gp_setCurrentEvent : null");
		}
	}

	#endregion

	#region UI
	/// <summary>
	/// UI region: same null-check-then-invoke pattern, driving loader, labels, screens and effects.
	/// </summary>
	public static void ui_DisableLoadScreen()
	{
		if (ui_disableLoaderEvent != null) {
			ui_disableLoaderEvent.Invoke ();
		} else {
			logErrors ("ui_disableLoaderEvent : null");
		}
	}

	public static void ui_ShowContentCam(bool showcontent)
	{
		if (ui_setLoaderCamEvent != null) {
			ui_setLoaderCamEvent.Invoke (showcontent);
		} else {
			logErrors ("ui_setLoaderCamEvent : null");
		}
	}
	public static void ui_SpawnClickLabel(float f, Vector3 location)
	{
		if (ui_clickgemlblEvent != null) {
			ui_clickgemlblEvent.Invoke (f, location);
		} else {
			logErrors ("gp_buyupgradeEvent : null");
		}
	}
	/// <summary>
	/// spawnDelay defaults to false and is passed through unchanged.
	/// </summary>
	public static void ui_SpawnClickBonusLabel(string s, Vector3 location, bool spawnDelay = false)
	{
		if (ui_clickbonuslblEvent != null) {
			ui_clickbonuslblEvent.Invoke (s, location, spawnDelay);
		} else {
			logErrors ("ui_clickbonuslblEvent : null");
		}
	}

	public static void ui_UpdateGemTransfrom(Transform t)
	{
		if (ui_updatelblTransformEvent != null) {
			ui_updatelblTransformEvent.Invoke (t);
		} else {
			logErrors ("ui_updatelblTransformEvent : null");
		}
	}

	/// <summary>
	/// Hands the actual UILabel references to listeners, so subscribers can keep and write to them
	/// directly.
	/// </summary>
	public static void ui_UpdateGemLabels(UILabel large, UILabel small)
	{
		if (ui_updateMainLabelsEvent != null) {
			ui_updateMainLabelsEvent.Invoke (large, small);
		} else {
			logErrors ("ui_updateMainLabelsEvent : null");
		}
	}

	/// <summary>
	/// PauseGameplayGemCount calls this and ui_UpdateSmallLabel with string.Empty to blank both gem
	/// readouts.
	/// </summary>
	public static void ui_UpdateLargeLabel(string s)
	{
		if (ui_updateLargeGemLabelEvent != null) {
			ui_updateLargeGemLabelEvent.Invoke (s);
		} else {
			logErrors ("ui_updateLargeGemLabelEvent : null");
		}
	}
	public static void ui_UpdateSmallLabel(string s)
	{
		if (ui_updateSmallGemLabelEvent != null) {
			ui_updateSmallGemLabelEvent.Invoke (s);
		} else {
			logErrors ("ui_updateSmallGemLabelEvent : null");
		}
	}
	public static void ui_UpdatePowerMeter(float f)
	{
		if (ui_updatepowermeterEvent != null) {
			ui_updatepowermeterEvent.Invoke (f);
		} else {
			logErrors ("ui_updatepowermeterEvent : null");
		}
	}
	/// <summary>
	/// hideothers is forwarded as given; ui_CloseMenus passes false so that each call hides only
	/// the named screen.
	/// </summary>
	public static void ui_ShowHideUIScreen(UIScreens screen, bool show, bool hideothers)
	{
		if (ui_ShowUIEvent != null) {
			ui_ShowUIEvent.Invoke (screen, show, hideothers);
		} else {
			logErrors ("ui_ShowUIEvent : null");
		}
	}

	/// <summary>
	/// closeOthers defaults to false, so a caller that omits it asks to change only the named
	/// screen.
	/// </summary>
	public static void ui_ShowHideSingleUIScreen(UIScreens screen, bool show, bool closeOthers = false)
	{
		if (ui_ShowQuickUIEvent != null) {
			ui_ShowQuickUIEvent.Invoke (screen, show, closeOthers);
		} else {
			logErrors ("ui_ShowQuickUIEvent : null");
		}
	}


	public static void ui_SetSpecialLocation(float x)
	{
		if (ui_setSPCEvent != null) {
			ui_setSPCEvent.Invoke (x);
		} else {
			logErrors ("ui_setSPCEvent : null");
		}
	}

	public static void ui_SlideScreen(AnchorPositions to, AnchorPositions from)
	{
		if (ui_SlideScreenEvent != null) {
			ui_SlideScreenEvent.Invoke (to, from);
		} else {
			logErrors ("ui_SlideScreenEvent : null");
		}
	}

	/// <summary>
	/// Fires the single kill-UI event; which screens actually close is decided by its listeners.
	/// </summary>
	public static void ui_CloseAllScreens()
	{
		if (ui_KillUIEvent != null) {
			ui_KillUIEvent.Invoke ();
		} else {
			logErrors ("ui_KillUIEvent : null");
		}
	}

	public static void ui_CloseMenus()
	{
		// The first ever call takes the else branch and closes nothing; see initCloseMenus.
		if (initCloseMenus) {

			ui_ShowHideUIScreen (UIScreens.ShopUpgrade, false,false);
			ui_ShowHideUIScreen (UIScreens.ShopSpecial, false,false);
			ui_ShowHideUIScreen (UIScreens.Options, false,false);
			ui_ShowHideUIScreen (UIScreens.Leaderboard, false,false);
			// Sent after the four screens are hidden, so toggle listeners react to an already
			// cleared menu set.
			ui_Toggle ("closewindows");
		} else {
			initCloseMenus = true;
		}
		// Cleared on every call, including the first, so callers checking IsUp see the menus as
		// closed afterwards.
		uiMenuManager.IsUp = false;
	}

	public static void ui_Toggle(string message)
	{
		if (ui_ToggleEvent != null) {
			ui_ToggleEvent.Invoke (message);
		} else {
			logErrors ("ui_ToggleEvent : null");
		}
	}

	/// <summary>
	/// The list of floats is passed by reference; listeners receive the caller's own list instance.
	/// </summary>
	public static void ui_TintWings(List<float> tColors)
	{
		if (ui_wingTintEvent != null) {
			ui_wingTintEvent.Invoke (tColors);
		} else {
			logErrors ("ui_wingTintEvent : null");
		}
	}
	public static void ui_UpdateUpgradeCost(int id, float cost)
	{
		if (ui_updateUpgradeEvent != null) {
			ui_updateUpgradeEvent.Invoke (id, cost);
		} else {
			logErrors ("ui_updateUpgradeEvent : null");
		}
	}

	public static void ui_HideAds()
	{
		if (ui_hideAdsEvent != null) {
			ui_hideAdsEvent.Invoke ();
		} else {
			logErrors ("ui_hideAdsEvent : null");
		}
	}

	/// <summary>
	/// The video event takes no arguments, so handlers receive nothing from this call.
	/// </summary>
	public static void ui_ShowVideo(bool gpoMode = false)
	{
		if (ui_showVideoEvent != null) {
			ui_showVideoEvent.Invoke ();
		} else {
			logErrors ("ui_showVideoEvent : null");
		}
	}

	public static void ui_ShowFallbackVideo(bool gpoMode = false)
	{
		if (ui_showFallbackVideoEvent != null) {
			ui_showFallbackVideoEvent.Invoke ();
		} else {
			logErrors ("ui_showFlurryVideoEvent : null");
		}
	}

	public static void ui_ShowUpgrade(bool show, int u)
	{
		if (ui_showhideupgradeEvent != null) {
			ui_showhideupgradeEvent.Invoke (show, u);
		} else {
			logErrors ("ui_showhideupgradeEvent : null");
		}
	}

	/// <summary>
	/// Data manager events: saving and fresh-install handling are carried out by listeners, not
	/// here.
	/// </summary>
	public static void dm_SaveGame()
	{
		if (dm_savegameEvent != null) {
			dm_savegameEvent.Invoke ();
		} else {
			logErrors ("dm_savegameEvent : null");
		}
	}

	public static void dm_FreshInstall()
	{
		if (dm_freshinstallEvent != null) {
			dm_freshinstallEvent.Invoke ();
		} else {
			logErrors ("dm_freshinstallEvent : null");
		}
	}
	#endregion

	/// <summary>
	/// Debug.isDebugBuild is true in the editor and in development builds only, so missing-listener
	/// reports vanish in release builds.
	/// </summary>
	public static void logErrors(string s)
	{
		if(Debug.isDebugBuild)
		Debug.LogError (s);
	}

	/// <summary>
	/// from and to are dragon ids, and dir gives the switch direction; all three are forwarded
	/// unchanged.
	/// </summary>
	public static void gp_SwitchDragons(int from, int to, SwitchDirection dir)
	{
		if (gp_switchDragonEvent != null) {
			gp_switchDragonEvent.Invoke (from, to, dir);
		} else {
			logErrors ("gp_switchDragonEvent : null");
		}
	}

	public static void gp_TransitionsCompleted()
	{
		if (gp_transitionCompleteEvent != null) {
			gp_transitionCompleteEvent.Invoke ();
		} else {
			logErrors ("gp_transitionCompleteEvent : null");
		}
	}

	public static void gp_GemChange()
	{
		if (gp_changeGemEvent != null) {
			gp_changeGemEvent.Invoke ();
		} else {
			logErrors ("gp_changeGemEvent : null");
		}
	}

	/// <summary>
	/// The item string is passed straight to the purchase listener, which decides what to buy.
	/// </summary>
	public static void iap_PurchaseProduct(string item)
	{
		if (iap_purchaseProductEvent != null) {
			iap_purchaseProductEvent.Invoke (item);
		} else {
			logErrors ("iap_purchaseProductEvent: null");
		}
	}

	public static void HideDragon(){
		if (anim_hideDragonEvent != null) {
			anim_hideDragonEvent.Invoke ();
		} else {
			logErrors ("anim_hideDragonEvent: null");
		}
	}

	public static void RevealDragon(){
		if (anim_revealDragonEvent != null) {
			anim_revealDragonEvent.Invoke ();
		} else {
			logErrors ("anim_revealDragonEvent: null");
		}
	}

	/// <summary>
	/// Called from the hatchdragon2 and evolvedragon cases once player data has been reset.
	/// </summary>
	public static void StartTransformationAnimation(){
		if (anim_startTransformEvent != null) {
			anim_startTransformEvent.Invoke ();
		} else {
			logErrors ("anim_startTransformEvent: null");
		}
	}

	public static void EndTransformationAnimation(){
		if (anim_endTransformEvent != null) {
			anim_endTransformEvent.Invoke ();
		} else {
			logErrors ("anim_endTransformEvent: null");
		}
	}

	//story manager
	public static void LoadScene(string sceneName){
		// Only forwards the scene name; the actual scene load is done by the listener.
		if (gp_loadSceneEvent != null) {
			gp_loadSceneEvent.Invoke (sceneName);
		} else {
			logErrors (" gp_loadSceneEvent: null");
		}
	}

	public static void ModalClicked(ModalClickType type){
		if (ui_ModalClickedEvent != null) {
			ui_ModalClickedEvent.Invoke (type);
		} else {
			// The only fire method that logs unconditionally, as a plain message rather than an
			// error.
			Debug.Log ("ui_ModalClickedEvent: null - not critical");
		}
	}

	public static void NewsFlash(string message){
		if (story_newsFlashEvent != null) {
			story_newsFlashEvent.Invoke (message);
		} else {
			logErrors ("story_newsFlashEvent: null");
		}
	}
	public static void LavaReport(string message){
		if (story_lavaNewsEvent != null) {
			story_lavaNewsEvent.Invoke (message);
		} else {
			logErrors ("story_lavaNewsEvent: null");
		}
	}

	public static void SetModalConfirmMessage(string s, string t = ""){
		// t defaults to an empty string when the caller supplies only s.
		if (ui_modalConfirmSetMessageEvent != null) {
			ui_modalConfirmSetMessageEvent.Invoke (s, t);
		} else {
			logErrors ("ui_modalComfirmSetMessage: null");
		}
	}

	public static void FriendsLoaded(){
		if (fb_friendsLoadedEvent != null) {
			fb_friendsLoadedEvent.Invoke ();
		} else {
			logErrors ("fb_FriendsLoadedEvent: null");
		}
	}

	public static void GlobalLoaded(){
		if (fb_globalLoadedEvent != null) {
			fb_globalLoadedEvent.Invoke ();
		} else {
			logErrors ("fb_GlobalLoadedEvent: null");
		}
	}

	public static void FBLoggedOut(){
		// No else branch, so a logout with no listener is not reported.
		if (fb_loggedOutEvent != null) {
			fb_loggedOutEvent.Invoke ();
		} 
	}

	public static void BounceIcon(UIScreens screenType){
		if (ui_bounceIconEvent != null) {
			ui_bounceIconEvent.Invoke (screenType);
		} else {
			logErrors ("ui_bounceIconEvent: null");
		}
	}

	public static void LightsOff(){
		if (ui_lightsOffEvent != null) {
			ui_lightsOffEvent.Invoke ();
		} else {
			logErrors ("ui_lightsOffEvent: null");
		}
	}

	public static void CameraShake(){
		if (ui_shakeEvent != null) {
			ui_shakeEvent.Invoke ();
		} else {
			logErrors ("ui_shakeEvent: null");
		}
	}

	public static void CameraPop(){
		// Silent when no listener exists, in both builds.
		if (ui_cameraRepositionEvent != null) {
			ui_cameraRepositionEvent.Invoke ();
		}
	}

	public static void SetCamera(UIScreens screen){
		// Silent like CameraPop; screen tells the listener which camera setup to apply.
		if (ui_cameraSetEvent != null) {
			ui_cameraSetEvent.Invoke (screen);
		}
	}
	public static void RestorePurchases(){
		if (iap_restorePurchasesEvent != null) {
			iap_restorePurchasesEvent.Invoke ();
		} else {
			logErrors ("iap_restorePurchasesEvent: null");
		}
	}

	/// <summary>
	/// The player definition and the copyto flag are forwarded unchanged to the database listener.
	/// </summary>
	public static void DB_newPlayer(PlayerDefinition p, bool copyto)
	{
		if (db_newPlayerEvent != null) {
			db_newPlayerEvent.Invoke (p, copyto);
		} else {
			logErrors ("db_newPlayerEvent: null");
		}
	}

	/// <summary>
	/// Key totals travel as floats, matching the db_keyInv delegate.
	/// </summary>
	public static void DB_keyInv(float totalkeys, float totalpurchased)
	{
		if (db_keyInvEvent != null) {
			db_keyInvEvent.Invoke (totalkeys, totalpurchased);
		} else {
			logErrors ("db_keyInvEvent: null");
		}
	}

	public static void DB_resetUpgrade(int id)
	{
		if (db_resetUpgradeEvent != null) {
			db_resetUpgradeEvent.Invoke (id);
		} else {
			logErrors ("db_resetUpgradeEvent: null");
		}
	}

	public static void DB_resetDragon(int id)
	{
		if (db_resetDragonEvent != null) {
			db_resetDragonEvent.Invoke (id);
		} else {
			logErrors ("db_resetDragonEvent: null");
		}
	}

	public static void DB_resetPlayer(int id)
	{
		if (db_resetPlayerEvent != null) {
			db_resetPlayerEvent.Invoke (id);
		} else {
			logErrors ("db_resetPlayerEvent: null");
		}
	}

	public static void DB_resetGems(int id)
	{
		if (db_resetGemsEvent != null) {
			db_resetGemsEvent.Invoke (id);
		} else {
			logErrors ("db_resetGemsEvent: null");
		}
	}

	public static void DB_resetUG(int id)
	{
		if (db_resetUGEvent != null) {
			db_resetUGEvent.Invoke (id);
		} else {
			logErrors ("db_resetUGEvent: null");
		}
	}

	public static void DB_resetClick(int id)
	{
		if (db_resetClickEvent != null) {
			db_resetClickEvent.Invoke (id);
		} else {
			logErrors ("db_resetClickEvent: null");
		}
	}

	public static void DB_addUpgrade(UpgradeSaves u, UpgradeType t)
	{
		if (db_addUpgradeEvent != null) {
			db_addUpgradeEvent.Invoke (u, t);
		} else {
			logErrors ("db_addUpgradeEvent: null");
		}
	}

	/// <summary>
	/// Forwards the dragon id together with the gps and gpo values.
	/// </summary>
	public static void DB_updateGPS(int id, float gps, float gpo)
	{
		if (db_updateGPSEvent != null) {
			db_updateGPSEvent.Invoke (id, gps, gpo);
		} else {
			logErrors ("db_updateGPSEvent: null");
		}
	}

	public static void DB_updateClickRate(int id, float rate)
	{
		if (db_updateClickRateEvent != null) {
			db_updateClickRateEvent.Invoke (id, rate);
		} else {
			logErrors ("db_updateClickRateEvent: null");
		}
	}

	public static void DB_addDragon(DragonDefinition d)
	{
		if (db_addDragonEvent != null) {
			db_addDragonEvent.Invoke (d);
		} else {
			logErrors ("db_addDragonEvent: null");
		}
	}

	public static void DB_setDragon(int id)
	{
		if (db_setDragonEvent != null) {
			db_setDragonEvent.Invoke (id);
		} else {
			logErrors ("db_setDragonEvent: null");
		}
	}

	/// <summary>
	/// Forwards the uid and cid pair unchanged.
	/// </summary>
	public static void DB_addCon(int uid, int cid)
	{
		if (db_addConEvent != null) {
			db_addConEvent.Invoke (uid, cid);
		} else {
			logErrors ("db_addConEvent: null");
		}
	}

	#region delegates
	/// <summary>
	/// Delegates are nested in EventManager, so outside handlers name their types as EventManager.x
	/// when declaring matching methods.
	/// </summary>
	public delegate void anim_endTransform();
	public delegate void anim_hideDragon();
	public delegate void anim_revealDragon();
	public delegate void anim_startTransform();
	public delegate void db_addCon(int uid, int cid);
	public delegate void db_addDragon(DragonDefinition d);
	public delegate void db_addUpgrade(UpgradeSaves u, UpgradeType t);
	public delegate void db_keyInv(float totalkeys, float totalpurchased);
	public delegate void db_newPlayer(PlayerDefinition p, bool copyto);
	public delegate void db_resetClick(int id);
	public delegate void db_resetDragon(int id);
	public delegate void db_resetGems(int id);
	public delegate void db_resetPlayer(int id);
	public delegate void db_resetUG(int id);
	public delegate void db_resetUpgrade(int id);
	public delegate void db_setDragon(int id);
	public delegate void db_updateClickRate(int id, float rate);
	public delegate void db_updateGPS(int id, float gps, float gpo);
	public delegate void dm_freshinstall();
	public delegate void dm_savegame();
	/// <summary>
	/// Shared by the three social events, so a single parameterless handler can serve any of them.
	/// </summary>
	public delegate void fb_managerevent();
	public delegate void gp_addcrackclick(int id);
	public delegate void gp_analytics(string eventName, Dictionary<string, string> parameters, bool isTimed);
	public delegate void gp_changeGem();
	/// <summary>
	/// The default value here only applies when someone invokes a variable of this delegate type
	/// directly; gp_CheckConditions always supplies the argument.
	/// </summary>
	public delegate void gp_checkconditions(UpgradeDefinition upgrade, bool skipConditionOnly = false);
	public delegate void gp_checksObj(int id);
	public delegate void gp_clickgem(int gemid, Vector3 location);
	public delegate void gp_enableGems(DragonType dType);
	public delegate void gp_loadHatchedList(DragonPhase dphase, bool append);
	public delegate void gp_loadScene(string sceneName);
	public delegate void gp_resetObj(int id);
	public delegate void gp_setCurrent(bool isclick, int i);
	/// <summary>
	/// There is no isUpgrade argument: gp_SetDragonPhase uses that flag itself, and listeners only
	/// learn the id and the phase.
	/// </summary>
	public delegate void gp_setDragonPhase(int id, DragonPhase dphase);
	public delegate void gp_setGemRate(DragonType dtype, float rate);
	public delegate void gp_setSObj(int id, GameObject g);
	public delegate void gp_setcrackclick(int amount, int id);
	public delegate void gp_setdorder(int id, int dorder, UpgradeType ut);
	public delegate void gp_setres(bool highres);
	public delegate void gp_specialclick();
	public delegate void gp_startspecial();
	public delegate void gp_switchDragon(int from, int to, SwitchDirection dir);
	public delegate void gp_transitionComplete();
	public delegate void iap_purchaseProduct(string item);
	public delegate void iap_restorePurchases();
	public delegate void story_lavanews(string message);
	public delegate void story_newsflash(string message);
	public delegate void ui_bounceupgradeicon(UIScreens screenType);
	public delegate void ui_clickbonuslbl(string s, Vector3 location, bool spawnDelay);
	public delegate void ui_clickgemlbl(float f, Vector3 location);
	public delegate void ui_disableLoader();
	public delegate void ui_hideAds();
	public delegate void ui_killui();
	public delegate void ui_lightsoff();
	public delegate void ui_modalclicked(ModalClickType type);
	public delegate void ui_modalconfirmsetmessage(string s, string t);
	public delegate void ui_popCamera();
	public delegate void ui_setLoaderCam(bool showcontent);
	public delegate void ui_setPopCamera(UIScreens screen);
	public delegate void ui_setSPC(float x);
	public delegate void ui_shake();
	public delegate void ui_showhideupgrade(bool show, int id);
	public delegate void ui_showquickui(UIScreens screen, bool show, bool closeOthers);
	public delegate void ui_showui(UIScreens screen, bool show, bool hideothers);
	/// <summary>
	/// Used by both the main and the fallback video events.
	/// </summary>
	public delegate void ui_showvideo();
	public delegate void ui_slidescreen(AnchorPositions to, AnchorPositions from);
	public delegate void ui_toggle(string message);
	public delegate void ui_updateLargeGemLabel(string s);
	public delegate void ui_updateMainLabels(UILabel largeLbl, UILabel smallLbl);
	public delegate void ui_updateSmallGemLabel(string s);
	public delegate void ui_updateUpgrade(int id, float cost);
	public delegate void ui_updatelblTransform(Transform t);
	public delegate void ui_updatepowermeter(float f);
	public delegate void ui_wingTint(List<float> tColors);
	#endregion
}
