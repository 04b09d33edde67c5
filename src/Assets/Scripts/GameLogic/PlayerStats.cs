/*
 * Keeps the live state of one player: it extends the saved PlayerDefinition with session totals
 * and list indexes, builds a save copy through ReturnStats, and turns clicks, key trades, upgrade
 * purchases and elapsed time into gem, GPS and GPO changes. Most methods work on the dragon at
 * OwnedDragonIndex in DragonsOwned, so SetDragonIndex or LoadSwitchedDragonStats has to set that
 * index (and ListDragonIndex) before clicks, purchases or resets run. A click goes through
 * AddClick, which moves the lava level, feeds the power meter and credits gems. A purchase goes
 * through PurchaseUpgrade, which pays and hands off to AddUpgrade; that raises cost and quantity
 * and then recomputes dragon GPS/GPO or gem click rates. Upgrade state lives in the shared
 * DataManager.CoreData.Upgrades catalog and is mirrored into the player's per-type save lists,
 * with changes pushed out through DBManager calls and EventManager events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Dragons.Definitions;


namespace Dragons.Logic
{
	/// <summary>
	/// Marked serializable so the object can go through .NET or Unity serialization; the persisted
	/// fields come from PlayerDefinition, and the fields added here are session state.
	/// </summary>
	[Serializable]
	public class PlayerStats : PlayerDefinition
	{
		/// <summary>
		/// New-player state: counters at zero, dragon 1 selected, empty lists, start and
		/// last-played stamps set to the current UTC ticks, and the power meter defaults that
		/// ResetDragonData restores. PopulateDragonList is not called, so GamePlayDragons stays
		/// empty, and OwnedDragonIndex keeps its default of 0 while DragonsOwned is empty until
		/// SetDragonIndex runs.
		/// </summary>
		public PlayerStats ()
		{
			TotalSpecialItemsClicked = 0;
			CurrentDragon = 1;
			TotalUpgrades = 0;
			TotalCurrentGems = 0;
			TotalLifetimeGems = 0;
			TotalKeys = 0;
			TotalKeysPurchased = 0;
			TotalGPS = 0;
			TotalClickedGems = 0;
			DragonsOwned = new List<DragonDefinition> ();
			UpgradesNormal = new List<UpgradeSaves> ();
			UpgradesClick = new List<UpgradeSaves> ();
			UpgradesSpecial = new List<UpgradeSaves> ();
			UpgradesGPO = new List<UpgradeSaves> ();
			Gems = new List<GemDefinition> ();
			TimeLastPlayed = DateTime.UtcNow.Ticks;
			TimeStarted = DateTime.UtcNow.Ticks;
			Conditions = new List<MetConditions> ();
			PowerBarFill = 0;
			PowerBarClicks = 0;
			PowerBarCoolDownTime = 5;
			PowerBarFillMultiplier = 1.250f;
			SpecialDropEmission = 6;
			PowerBarClicksTotal = 100;
		}

		/// <summary>
		/// Builds the live state from a loaded definition. The lists are assigned by reference, so
		/// this object and the definition share the same List instances. PowerBarFill and the
		/// special-item count start at zero rather than being loaded.
		/// </summary>
		public PlayerStats (PlayerDefinition definition)
		{
			TotalSpecialItemsClicked = 0;

			CurrentDragon = definition.CurrentDragon;
			TotalKeys = definition.TotalKeys;
			TotalKeysPurchased = definition.TotalKeysPurchased;
			DragonsOwned = definition.DragonsOwned;
			UpgradesNormal = definition.UpgradesNormal;
			UpgradesClick = definition.UpgradesClick;
			UpgradesSpecial = definition.UpgradesSpecial;
			UpgradesGPO = definition.UpgradesGPO;
			Gems = definition.Gems;
			TimeLastPlayed = definition.TimeLastPlayed;
			TimeStarted = definition.TimeStarted;
			Conditions = definition.Conditions;
			PowerBarFill = 0;
			PowerBarClicks = definition.PowerBarClicks;
			PowerBarCoolDownTime = definition.PowerBarCoolDownTime;
			PowerBarFillMultiplier = definition.PowerBarFillMultiplier;
			SpecialDropEmission = definition.SpecialDropEmission;
			PowerBarClicksTotal = definition.PowerBarClicksTotal;
			TotalUpgrades = definition.TotalUpgrades;
			
			// TotalGPS starts as the plain sum over all owned dragons, e.g. GPS 2 and 3 give 5;
			// ReturnDragonGPS later replaces it with the current dragon's lava-scaled value.
			float total = 0f;
			
			for(int i=0;i<DragonsOwned.Count;i++){
				total += DragonsOwned[i].GPS;
			}

			// When CurrentDragon is not among the owned dragons, the gem totals fall back to the
			// first owned dragon; with no owned dragons at all, DragonsOwned[0] throws, so a
			// loaded definition must hold at least one dragon.
			int dindex = DragonsOwned.FindIndex (x => x.ID == definition.CurrentDragon);

			TotalCurrentGems = dindex > -1 ? DragonsOwned [dindex].TotalGemsOwned : DragonsOwned[0].TotalGemsOwned;
			TotalLifetimeGems = dindex > -1 ? DragonsOwned [dindex].LifetimeGemsOwned : DragonsOwned[0].LifetimeGemsOwned;
			TotalGPS = total;
			TotalClickedGems = 0;
			
			// Needs DataManager.Dragons loaded, because the gameplay list appends every catalog
			// dragon that is not owned.
			PopulateDragonList ();
			
		}


		/// <summary>
		/// Read by other code to decide whether swiping between dragons is allowed; SetSwipe is the
		/// setter.
		/// </summary>
		public bool SwipeEnabled = true;
		public Transform CurrentLava { get; set; }
		
		//UserStuff
		public int OwnedDragonIndex;
		public int TotalSpecialItemsClicked { get; set; }
		/// <summary>
		/// Owned dragons first, in DragonsOwned order, followed by catalog dragons that are not
		/// owned. The entries are the same objects as in DragonsOwned and the catalog. Rebuilt from
		/// scratch by PopulateDragonList.
		/// </summary>
		public List<DragonDefinition> GamePlayDragons = new List<DragonDefinition> ();
		/// <summary>
		/// Position of the current dragon in GamePlayDragons, or -1 if it has not been set; it must
		/// be recomputed through SetDragonIndex after the list is rebuilt.
		/// </summary>
		public int ListDragonIndex = -1;
		/// <summary>
		/// Position of the current dragon in DataManager.Dragons.Dragons, set alongside the other
		/// indexes by SetDragonIndex.
		/// </summary>
		public int CoreDragonIndex = -1;
		/// <summary>
		/// Running sum of every click value credited by AddClick; nothing in this class resets it.
		/// </summary>
		public float ProductionClickValue { get; set; }
		/// <summary>
		/// Mirrors the current dragon's TotalGemsOwned. It is updated by AddValueToCurrentDragon,
		/// PurchaseUpgrade and LoadSwitchedDragonStats, but not by AddValueToDragon or KeyExchange.
		/// </summary>
		public float TotalCurrentGems { get; set; }
		public float TotalLifetimeGems { get; set; }
		public float TotalGPS { get; set; }
		public float TotalClickedGems { get; set; }
		
		//public moved Dragon Stuff
		public int TotalEggCrackClicks = 100;
		/// <summary>
		/// Scale for lava moves and the divisor when adjustlava turns the lava position into a
		/// screen fraction, so it must be non-zero before lava is adjusted.
		/// </summary>
		public float LavaScreenHeight { get; set; }
		
		//special stuff
		public float PowerBarFill;
		/// <summary>
		/// Set when the power meter fills; while true, AddClickToPowerMeter ignores clicks until
		/// ResetPowerMeter clears it.
		/// </summary>
		public bool inSpecialDrop;
		/// <summary>
		/// Counts special-drop clicks through AddSpecialClick.
		/// </summary>
		public int spcClick = 0;
		public int spcValue = 5;
		
		//upgrade stuff
		public bool isUpgrading = false;
		public bool isCapped = false;
		public float CapAmount = 5000000f;
		/// <summary>
		/// Cache for PurchaseUpgrade: the catalog index of the last purchased upgrade ID, which
		/// saves a lookup when the same upgrade is bought again.
		/// </summary>
		private int lastpurchaseindex = -1;
		private int lastpurchaseid = -1;
		
		#region RETURN DATA FOR SAVE
		/// <summary>
		/// Copies the persistent fields into a new PlayerDefinition for saving. The lists go in by
		/// reference. Session values such as TotalCurrentGems, TotalGPS and PowerBarFill are not
		/// copied; gem counts persist through the dragon entries in DragonsOwned.
		/// </summary>
		public PlayerDefinition ReturnStats()
		{
			
			return new PlayerDefinition () { 
				CurrentDragon = CurrentDragon,
				TotalUpgrades = TotalUpgrades,
				TotalKeys = TotalKeys,
				TotalKeysPurchased = TotalKeysPurchased,
				DragonsOwned = DragonsOwned,
				UpgradesNormal = UpgradesNormal,
				UpgradesSpecial = UpgradesSpecial,
				UpgradesClick = UpgradesClick,
				UpgradesGPO = UpgradesGPO,
				Gems = Gems,
				TimeLastPlayed = TimeLastPlayed,
				TimeStarted = TimeStarted,
				Conditions = Conditions,
				PowerBarClicks = PowerBarClicks,
				PowerBarCoolDownTime = PowerBarCoolDownTime,
				PowerBarFillMultiplier = PowerBarFillMultiplier,
				SpecialDropEmission = SpecialDropEmission,
				PowerBarClicksTotal = PowerBarClicksTotal
				
			};
		}
		#endregion

		public void SetSwipe(bool b){
			SwipeEnabled = b;
		}
		
		//helper functions
		public int ReturnCrackCount(int id){
			// The count is read from the dragon at OwnedDragonIndex, not looked up by the id
			// argument.
			return DragonsOwned[OwnedDragonIndex].CrackClickCount;

		}


		///
		/// all-purpose helper functions
		/// 
		public DragonDefinition ReturnGamePlayDragon (int id)
		{
			// An id that is not in GamePlayDragons gives index -1, and the list indexer then
			// throws ArgumentOutOfRangeException.
			int dindex = GamePlayDragons.FindIndex (x => x.ID == id);
			return GamePlayDragons [dindex];
		}

		/// <summary>
		/// Prefers the owned entry and falls back to the gameplay list, which also holds unowned
		/// catalog dragons; an id in neither list throws.
		/// </summary>
		public DragonDefinition ReturnOwnedDragon (int id)
		{
			int dindex = DragonsOwned.FindIndex (x => x.ID == id);

			if (dindex < 0) {
			
				int gindex = GamePlayDragons.FindIndex (x => x.ID == id);
				
				return GamePlayDragons [gindex];
			}
			
			return DragonsOwned [dindex];
		}

		/// <summary>
		/// Returns the first owned dragon of the given type, and throws if none is owned.
		/// </summary>
		public DragonDefinition ReturnOwnedDragon (DragonType dType)
		{
			int dindex = DragonsOwned.FindIndex (x => x.DType == dType);
			return DragonsOwned [dindex];
		}
		
		/// <summary>
		/// FindAll returns a new list, so the result is empty rather than null when no owned dragon
		/// has this type.
		/// </summary>
		public List<DragonDefinition> ReturnOwnedDragonByUpgradeType (DragonType dType)
		{
			List<DragonDefinition> d = new List<DragonDefinition> ();
			d = DragonsOwned.FindAll (x => x.DType == dType);
			return d;
		}

		public GemDefinition ReturnGem (int id)
		{
			int gindex = Gems.FindIndex (x => x.ID == id);
			return Gems [gindex];
		}
		
		/// <summary>
		/// Filters the gem's own Upgrades list by upgrade ID; duplicates with the same ID are all
		/// returned.
		/// </summary>
		public List<UpgradeDefinition> ReturnGemUpgrades (GemDefinition gem, int upgradeid)
		{
			List<UpgradeDefinition> u = new List<UpgradeDefinition> ();
			u = gem.Upgrades.FindAll (x => x.ID == upgradeid);
			return u;
		}
		
		/// <summary>
		/// Ignores gem.Upgrades and searches the global catalog instead: owned Click upgrades for
		/// the gem's dragon type, split by UseMultiplier. calculateGemClickRate calls it once for
		/// additive and once for multiplier upgrades.
		/// </summary>
		public List<UpgradeDefinition> ReturnGemUpgrades (GemDefinition gem, bool useMultiplier)
		{
			List<UpgradeDefinition> u = new List<UpgradeDefinition> ();
			u = DataManager.CoreData.Upgrades.FindAll(x => x.UseMultiplier == useMultiplier 
			                                          && x.DType == gem.DType 
				                                      && x.QuantityOwned > 0 && x.UType == UpgradeType.Click);
			return u;
		}

		/// <summary>
		/// Owned catalog entries with this ID. AddUpgrade treats an empty result as the first
		/// purchase of that upgrade.
		/// </summary>
		public List<UpgradeDefinition> ReturnOwnedUpgrades (int id)
		{
			List<UpgradeDefinition> u = DataManager.CoreData.Upgrades.FindAll (x => x.ID == id && x.QuantityOwned > 0);

			if (u.Count == 0)
				return new List<UpgradeDefinition> ();
			else
				return u;
		}

		/// <summary>
		/// All owned catalog upgrades of any UType for one dragon type; calculateDragonGPS sums
		/// over exactly this set.
		/// </summary>
		public List<UpgradeDefinition> ReturnOwnedUpgrades (DragonType dtype)
		{
			List<UpgradeDefinition> u = DataManager.CoreData.Upgrades.FindAll (x => x.DType == dtype && x.QuantityOwned > 0);

			if (u.Count == 0)
				return new List<UpgradeDefinition> ();
			else
				return u;
		}

		/// <summary>
		/// All owned catalog upgrades of one UType, across every dragon type.
		/// </summary>
		public List<UpgradeDefinition> ReturnOwnedUpgrades (UpgradeType utype)
		{
			List<UpgradeDefinition> u = DataManager.CoreData.Upgrades.FindAll (x => x.UType == utype && x.QuantityOwned > 0);

			if (u.Count == 0)
				return new List<UpgradeDefinition> ();
			else
				return u;
		}

		/// <summary>
		/// Owned upgrades of one UType for one dragon type; ResetDragonData uses it to find the
		/// Normal upgrades to zero.
		/// </summary>
		public List<UpgradeDefinition> ReturnOwnedUpgrades (UpgradeType utype, DragonType dtype)
		{
			List<UpgradeDefinition> u = DataManager.CoreData.Upgrades.FindAll (x => x.UType == utype && x.DType == dtype && x.QuantityOwned > 0);

			if (u.Count == 0)
				return new List<UpgradeDefinition> ();
			else
				return u;
		}

		/// <summary>
		/// Condition-only upgrades for the current dragon's type, owned or not; throws if
		/// OwnedDragonIndex is not a valid owned index.
		/// </summary>
		public List<UpgradeDefinition> ReturnHiddenUpgrades(){
			List<UpgradeDefinition> u = new List<UpgradeDefinition>();

			u = DataManager.CoreData.Upgrades.FindAll (x => x.DType == DragonsOwned [OwnedDragonIndex].DType 
				                                       && x.UStatus == UpgradeStatus.ConditionOnly);

			return u;
		}
		//if includeClickGPO is false, than send only normal and special upgrades for this dragon type
		public List<UpgradeDefinition> ReturnAllUpgrades (DragonType dtype, UpgradeType utype)
		{
			List<UpgradeDefinition> returnupgrades = new List<UpgradeDefinition> ();
			List<UpgradeDefinition> u;
			u = DataManager.CoreData.Upgrades.FindAll (x => x.UType == utype && x.DType == dtype);
			if (u.Count > 0) {
				returnupgrades.AddRange (u);
			}

			return returnupgrades;
		}

		/// <summary>
		/// Builds the display order: Click upgrades by dorder, then GPO by dorder, then each Normal
		/// by dorder followed by the Specials whose AffectUpgradeID is that Normal's ID. Example:
		/// Normals A (dorder 1) and B (2), Special S1 on A and S2 on B give A, S1, B, S2 after the
		/// click and GPO blocks. A Special attached to no Normal of this type is left out.
		/// </summary>
		public List<UpgradeDefinition> ReturnAllUpgrades (DragonType dtype, bool includeClickGPO = true)
		{
			List<UpgradeDefinition> returnupgrades = new List<UpgradeDefinition> ();

			List<UpgradeDefinition> normal = ReturnAllUpgrades (dtype, UpgradeType.Normal).OrderBy (x => x.dorder).ToList();
			List<UpgradeDefinition> special = ReturnAllUpgrades (dtype, UpgradeType.Special);
			
			if (includeClickGPO) {
				List<UpgradeDefinition> gpo = ReturnAllUpgrades (dtype, UpgradeType.GPO);
				List<UpgradeDefinition> click = ReturnAllUpgrades (dtype, UpgradeType.Click);
				returnupgrades.AddRange(click.OrderBy(x => x.dorder).ToList());
				returnupgrades.AddRange(gpo.OrderBy(x => x.dorder).ToList());
			}

			for (int i = 0; i<normal.Count; i++) {
				returnupgrades.Add (normal [i]);

				List<UpgradeDefinition> u = special.FindAll (x => x.AffectUpgradeID == normal [i].ID);
				returnupgrades.AddRange(u.OrderBy(x => x.dorder).ToList());

			}
			
			return returnupgrades;
		}

		/// <summary>
		/// With no current dragon (index below 0), the current-dragon accessors fall back to 0
		/// gems, 0 GPS, the Locked phase and the Earth type.
		/// </summary>
		public float ReturnCurrentDragonGems ()
		{
			return OwnedDragonIndex < 0 ? 0f : DragonsOwned [OwnedDragonIndex].TotalGemsOwned;
		}
		
		public float ReturnCurrentDragonGPS ()
		{
			return OwnedDragonIndex < 0 ? 0f : DragonsOwned [OwnedDragonIndex].GPS;
		}
		
		public DragonPhase ReturnCurrentDragonPhase ()
		{
			return OwnedDragonIndex < 0 ? DragonPhase.Locked : DragonsOwned [OwnedDragonIndex].Phase;
		}

		public DragonType ReturnCurrentDragonType(){
			return OwnedDragonIndex < 0 ? DragonType.Earth : DragonsOwned [OwnedDragonIndex].DType;
		}

		/// <summary>
		/// Credits offline production to every owned dragon: gems = GPS × seconds since LastActive
		/// × GPO, with the time capped at 6 hours (21600 s) and a negative result clamped to 0.
		/// Example: GPS 10, GPO 0.5 and 2 hours (7200 s) give 36000; after 9 hours the cap gives
		/// 108000. LastActive is then stamped to now and the dragon saved, so an immediate second
		/// call adds almost nothing.
		/// </summary>
		public void PauseDragonGPO(){
			//loop through dragons and add the offline gems based on
			//the time each dragon was last active
			
			for(int i=0;i<DragonsOwned.Count;i++){
				
				DateTime now = DateTime.UtcNow;
				
				// LastActive holds DateTime.UtcNow ticks; rebuilding a DateTime from them and
				// subtracting gives the elapsed time from the tick values alone.
				TimeSpan diff = DateTime.UtcNow - new DateTime(DragonsOwned[i].LastActive);
				
				float total = 0f;
				float elapsedTime = 0f;
				
				if(diff.TotalHours <= 6){
					elapsedTime = (float)diff.TotalSeconds;
				}else{
					//offline GPO caps at 6 hours
					float timeElapsed_6_Hours = 6f * 3600f;
					elapsedTime = timeElapsed_6_Hours;
				}
				
				float add = DragonsOwned[i].GPS * elapsedTime;
				
				float gpotoadd = add * DragonsOwned[i].GPO;
				
				if(gpotoadd < 0)gpotoadd = 0f;
				
				// AddValueToDragon raises the dragon's totals and TotalLifetimeGems but not
				// TotalCurrentGems.
				AddValueToDragon(DragonsOwned[i].ID,gpotoadd);
				
				DragonsOwned[i].LastActive = now.Ticks;
				DBManager.SaveDragon (DragonsOwned[i].ID);
			}
		}

		/// <summary>
		/// Same GPS × seconds × GPO formula for every owned dragon, but the caller supplies the
		/// seconds, no 6-hour cap applies and LastActive is left as it is. Only the current
		/// dragon's share is returned, rounded; e.g. GPS 4, GPO 0.25 and 100 s return 100.
		/// </summary>
		public float ResumedDragonGPO (float secondsElapsed)
		{
			float gpotoadd = 0f; 
			for (int i = 0; i < DragonsOwned.Count; i++) {
				float _total = DragonsOwned [i].GPS * secondsElapsed;
				float _add = _total * DragonsOwned [i].GPO;
				if (_add < 0)_add = 0f;
				
				AddValueToDragon (DragonsOwned [i].ID, _add);
				
				DBManager.SaveDragon (DragonsOwned [i].ID);

				if (DragonsOwned [i].ID == CurrentDragon)
					gpotoadd = _add;
			}

			gpotoadd = Mathf.Round (gpotoadd);
			return gpotoadd;
		}

		/// <summary>
		/// Stamps the current dragon's LastActive, the reference point for the offline-gem
		/// calculations.
		/// </summary>
		public void SetLastPlayed(){
					
			if (OwnedDragonIndex != -1) {
				DragonsOwned [OwnedDragonIndex].LastActive = DateTime.UtcNow.Ticks;
			}
		}

		/// <summary>
		/// Offline credit for the current dragon only, with the same 6-hour cap and clamp as
		/// PauseDragonGPO. It is skipped entirely when the dragon's GPO is 0, and the credited
		/// amount is shown as a label at the top lava bound.
		/// </summary>
		public void SetSwitchedGPO(){
			if (OwnedDragonIndex != -1 && DragonsOwned[OwnedDragonIndex].GPO != 0) {
				DateTime now = DateTime.UtcNow;

				TimeSpan diff = DateTime.UtcNow - new DateTime (DragonsOwned [OwnedDragonIndex].LastActive);

				float total = 0f;
				float elapsedTime = 0f;

				if (diff.TotalHours <= 6) {
					elapsedTime = (float)diff.TotalSeconds;
				} else {
					//offline GPO caps at 6 hours
					float timeElapsed_6_Hours = 6f * 3600f;
					elapsedTime = timeElapsed_6_Hours;
				}

				float add = DragonsOwned [OwnedDragonIndex].GPS * elapsedTime;
			
				float gpotoadd = add * DragonsOwned [OwnedDragonIndex].GPO;

				if (gpotoadd < 0)
					gpotoadd = 0f;


				AddValueToDragon (DragonsOwned [OwnedDragonIndex].ID, gpotoadd);

				DBManager.SaveDragon (DragonsOwned [OwnedDragonIndex].ID);

				EventManager.ui_SpawnClickLabel (gpotoadd, new Vector3 (0f, DataManager.DynData.LavaTopBounds, 0f));
			}
		}

		/// <summary>
		/// The current dragon's GPS scaled by its lava state (×1, ×1.5 or ×2) and stored into
		/// TotalGPS; e.g. GPS 8 at Double gives 12. Returns 0 if CurrentDragon is not owned.
		/// </summary>
		public float ReturnDragonGPS ()
		{
			float total = 0f;

			for (int i = 0; i < DragonsOwned.Count; i++) {

				if (DragonsOwned [i].ID == CurrentDragon) {

					float thisGPS = DragonsOwned [i].GPS;

					switch (DragonsOwned [i].LavaMultiplier) {
					case LavaStatus.Single:
						thisGPS *= 1f;
						break;
					case LavaStatus.Double:
						thisGPS *= 1.5f;
						break;
					case LavaStatus.Triple:
						thisGPS *= 2f;
						break;
					}
				
					total += thisGPS;

					break;
				}
			}

			TotalGPS = total;

			return total;
		}

		/// <summary>
		/// Unscaled sum over all owned dragons, with no lava factor, unlike ReturnDragonGPS.
		/// </summary>
		public float ReturnAllDragonGPS ()
		{
			float total = 0f;

			for (int i = 0; i < DragonsOwned.Count; i++) {
				total += DragonsOwned [i].GPS;
			}

			return total;
		}
		
		/// <summary>
		/// Counts keys bought, but does not add them to TotalKeys (UpdateKeyInventory does that).
		/// The first purchase switches ads off and saves the options; later calls skip the save.
		/// </summary>
		public void PurchasedKeyUpdate (float amount)
		{
			TotalKeysPurchased += amount;

			if (DataManager.Options.ShowAds) {
				DataManager.Options.ShowAds = false;
				DataManager.SaveOptions ();
			}

		}
		
		/// <summary>
		/// Any type other than Plus subtracts, and nothing stops the count going below zero. Both
		/// counts are broadcast afterwards so they can be persisted.
		/// </summary>
		public void UpdateKeyInventory (UpdateMathType mType, float amount)
		{
			if (mType == UpdateMathType.Plus)
				TotalKeys += amount;
			else
				TotalKeys -= amount;

			EventManager.DB_keyInv (TotalKeys, TotalKeysPurchased);
		}
		
		public float ReturnKeyCount (bool isTotalPurchased = false)
		{
			float total = 0;
			if (isTotalPurchased)
				total = TotalKeysPurchased;
			else
				total = TotalKeys;
			return total;
		}
		
		/// <summary>
		/// Trades one key for ReturnKeyExchange gems on the current dragon. It writes the dragon's
		/// own totals directly rather than through AddValueToCurrentDragon, so TotalCurrentGems and
		/// TotalLifetimeGems are left unchanged here.
		/// </summary>
		public void KeyExchange ()
		{		
			float amount = ReturnKeyExchange ();

			DragonsOwned [OwnedDragonIndex].TotalGemsOwned += amount;
			DragonsOwned [OwnedDragonIndex].LifetimeGemsOwned += amount;

			DBManager.UpdateDragonGems (DragonsOwned [OwnedDragonIndex].ID, DragonsOwned [OwnedDragonIndex].TotalGemsOwned,
			                            DragonsOwned [OwnedDragonIndex].LifetimeGemsOwned);

			UpdateKeyInventory (UpdateMathType.Minus, 1f);


			EventManager.ui_SpawnClickLabel (amount, new Vector3 (0f, DataManager.DynData.LavaTopBounds, 0f));

			EventManager.gp_LogAnalyticsEvent ("Key_Exchanged", null, false);
		}
		
		/// <summary>
		/// One hour of the current dragon's GPS, rounded, with a floor of 360000. Example: GPS 50
		/// gives 180000, raised to 360000; GPS 200 gives 720000.
		/// </summary>
		public float ReturnKeyExchange ()
		{
			float amount = 0f;
			
			float gps = DragonsOwned [OwnedDragonIndex].GPS;
			
			amount = Mathf.Round (gps * 3600);
			
			if (amount < 360000)
				amount = 360000;
			
			return amount;
		}

		/// <summary>
		/// Rebuilds the gameplay list as owned dragons followed by the catalog dragons whose IDs
		/// are not owned. Because it is a new list, ListDragonIndex has to be recomputed
		/// afterwards.
		/// </summary>
		public void PopulateDragonList(){
			GamePlayDragons = new List<DragonDefinition> ();
			List<int> DragonsIDS = new List<int> ();
			
			for (int i = 0; i<DragonsOwned.Count; i++) {
				GamePlayDragons.Add (DragonsOwned [i]);
				DragonsIDS.Add (DragonsOwned [i].ID);
			}
			
			for (int i = 0; i<DataManager.Dragons.Dragons.Count; i++) {
				
				bool add = true;
				for (int j = 0; j<DragonsIDS.Count; j++) {
					if (DataManager.Dragons.Dragons [i].ID == DragonsIDS [j]) {
						add = false;
						break;
					}
				}
				
				if (add) {
					GamePlayDragons.Add (DataManager.Dragons.Dragons [i]);
				}
			}

		}

		/// <summary>
		/// Wipes the current dragon: the GPS and GPO of its owned Normal upgrades in the catalog
		/// and in the save records, the dragon's GPS, GPO and gems, and the power meter, which goes
		/// back to the constructor defaults. Everything except the final recalculation uses
		/// OwnedDragonIndex and CurrentDragon; the id argument is only passed to
		/// calculateDragonGPS, which still counts owned upgrades of other types for this dragon
		/// type.
		/// </summary>
		public void ResetDragonData(int id){
			List<UpgradeDefinition> _upgrades = ReturnOwnedUpgrades (UpgradeType.Normal,
			                                                         DragonsOwned [OwnedDragonIndex].DType);
			List<UpgradeSaves> _saves = UpgradesNormal.FindAll (x => x.DType == DragonsOwned [OwnedDragonIndex].DType);

			int dindex = OwnedDragonIndex;

			for (int i=0; i<_upgrades.Count; i++) {
				// The list entries are catalog objects already, so this lookup reaches the same
				// object by ID.
				int gindex = DataManager.CoreData.Upgrades.FindIndex (x => x.ID == _upgrades [i].ID);
				if (gindex > -1) {
					DataManager.CoreData.Upgrades [gindex].GPS = 0f;
					DataManager.CoreData.Upgrades [gindex].GPO = 0f;
				}
			}
				
			for (int i=0; i<_saves.Count; i++) {
				_saves [i].GPO = 0f;
				_saves [i].GPS = 0f;
				// The records from FindAll are the same objects held in UpgradesNormal, so they
				// are already zeroed in place; the lookup finds the slot and ID for the reset
				// event.
				int sindex = UpgradesNormal.FindIndex (x => x.ID == _saves [i].ID);
				if(sindex > -1){
					UpgradesNormal[sindex] = _saves[i];
					EventManager.DB_resetUpgrade(UpgradesNormal[sindex].ID);
				}
			}
			
			DragonsOwned [dindex].GPO = 0f;
			DragonsOwned [dindex].GPS = 0f;

			TotalCurrentGems = 0;
			DragonsOwned [dindex].TotalGemsOwned = 0;
			
		//Reset Power Meter Stuff
			PowerBarFill = 0f;
			PowerBarClicks = 0f;
			PowerBarCoolDownTime = 5;
			PowerBarFillMultiplier = 1.250f;
			SpecialDropEmission = 6;
			PowerBarClicksTotal = 100;

			EventManager.DB_resetPlayer (CurrentDragon);
			EventManager.DB_resetDragon (CurrentDragon);
			calculateDragonGPS (id, -1);
		}

		/// <summary>
		/// Zeroes the current dragon's gems through both lists. ListDragonIndex must be valid;
		/// TotalCurrentGems is not changed.
		/// </summary>
		public void ResetGems(){

			DragonsOwned [OwnedDragonIndex].TotalGemsOwned = 0;
			GamePlayDragons [ListDragonIndex].TotalGemsOwned = 0;
			EventManager.DB_resetGems (CurrentDragon);
		}

		/// <summary>
		/// Undoes click boosts for the current dragon's type: owned Click upgrades lose their
		/// multiplier flag and SpecialUpgradeAmount, and their save records lose GPO and GPS. The
		/// gem's ClickRate then returns to 1 in both the catalog and the player's gem lists. The
		/// gem must be in both lists, or the -1 index throws.
		/// </summary>
		public void ResetClickValue(){
			int gid = DragonsOwned [OwnedDragonIndex].GemID;
			int pgindex = Gems.FindIndex (l => l.ID == gid);
			float _click = 1;
			
			int gindex = DataManager.CoreData.Gems.FindIndex (l => l.ID == gid);
			int pindex = DataManager.player.Gems.FindIndex (l => l.ID == gid);
			
			List<UpgradeDefinition> gupgrades = DataManager.CoreData.Upgrades.FindAll (u => u.UType == UpgradeType.Click
				&& u.DType == DragonsOwned [OwnedDragonIndex].DType
					&& u.QuantityOwned > 0);
			
			for (int i=0; i<gupgrades.Count; i++) {
				// The gupgrades entries are catalog objects, so this lookup finds the same entry
				// by ID before it is edited.
				int _gindex = DataManager.CoreData.Upgrades.FindIndex (u => u.ID == gupgrades [i].ID);
				DataManager.CoreData.Upgrades [_gindex].UseMultiplier = false;
				DataManager.CoreData.Upgrades [_gindex].SpecialUpgradeAmount = 0;
				int cindex = UpgradesClick.FindIndex (u => u.ID == DataManager.CoreData.Upgrades [_gindex].ID);
				if (cindex > -1) {
					UpgradesClick [cindex].GPO = 0;
					UpgradesClick [cindex].GPS = 0;
					EventManager.DB_resetUG(UpgradesClick[cindex].ID);
				}
			}
			
			
			EventManager.gp_SetCurrent (true, 0);
			
			DataManager.CoreData.Gems [gindex].ClickRate = _click;
			DataManager.player.Gems [pindex].ClickRate = _click;
			
			EventManager.DB_resetClick (DataManager.player.Gems [pindex].ID);
		}

		/// <summary>
		/// An unowned id is ignored, so nothing is saved for it.
		/// </summary>
		public void SetDragonPhase (int id, DragonPhase phase)
		{
			int dindex = DragonsOwned.FindIndex (x => x.ID == id);
			if(dindex < 0)return;
			DragonsOwned [dindex].Phase = phase;
			DBManager.SetDragonPhase (id, phase);
		}

		/// <summary>
		/// A special-drop click is worth five seconds of the current GPS, rounded, and never less
		/// than 10; e.g. GPS 1.2 gives 6, raised to 10, and GPS 40 gives 200.
		/// </summary>
		public void AddSpecialClick(){
			spcClick++;
			
			float val = Mathf.Round (ReturnCurrentDragonGPS () * 5);
			
			if (val < 10) {
				val = 10;
			}
			
			AddValueToCurrentDragon (val);			
		}

		/// <summary>
		/// Adds one key and clears the current dragon's key-chance flag.
		/// </summary>
		public void AddKeyClick(){
			UpdateKeyInventory (UpdateMathType.Plus, 1f);
			#region DB STUFF
			RunKeyChance (CurrentDragon, false);
			#endregion
		}

		/// <summary>
		/// Value of a gem click = the gem's ClickRate × lava factor (1, 1.5 or 2) + round(0.5% of
		/// GPS). Example: ClickRate 2 at Double gives 3, and GPS 1000 adds 5, for 8. The lava
		/// factor used is the one from before this click's own adjustlava call.
		/// </summary>
		public void AddClick (int gemid, Vector3 location)
		{
			
			int gindex = DataManager.CoreData.Gems.FindIndex (x => x.ID == gemid);
			float _click = DataManager.CoreData.Gems [gindex].ClickRate;
			
			int dindex = OwnedDragonIndex;
			
			//if in egg phase, add egg cracker click first
			if (DragonsOwned [dindex].Phase == DragonPhase.EggCrack) {
				EventManager.gp_AddCrackClick(CurrentDragon);
				return;
			}


			switch (DragonsOwned [dindex].LavaMultiplier) {
			case LavaStatus.Single:
				_click *= 1;
				break;
			case LavaStatus.Double:
				_click *= 1.5f;
				break;
			case LavaStatus.Triple:
				_click *= 2f;
				break;
			}

			//add 0.5% of GPS to gem click
			_click += Mathf.Round (DragonsOwned [dindex].GPS * .005f);

			DragonsOwned [dindex].LifeTimeClicks += 1;
			ProductionClickValue += _click;
			
			adjustlava (true);
			EventManager.ui_SpawnClickLabel (_click, location);
			
			AddClickToPowerMeter (true);
			AddValueToCurrentDragon (_click);
		}

		/// <summary>
		/// Each click adds 0.33, 0.25 or 0.2 by lava state, so filling a 100-click meter takes
		/// roughly 300, 400 or 500 clicks. With notCrack false the fill is measured against
		/// TotalEggCrackClicks and never starts a special drop. Clicks are ignored while a drop is
		/// running.
		/// </summary>
		public void AddClickToPowerMeter(bool notCrack = true){
			if (!inSpecialDrop) {
				int dindex = OwnedDragonIndex;

				float click = .33f;

				switch (DragonsOwned [dindex].LavaMultiplier) {
				case LavaStatus.Double:
					click = .25f;
					break;
				case LavaStatus.Triple:
					click = .2f;
					break;
				}

				PowerBarClicks += click;
		
				float fill = notCrack ?  PowerBarClicks / PowerBarClicksTotal : PowerBarClicks / TotalEggCrackClicks;

				// Reaching a full meter caps the display at 1 and latches inSpecialDrop, which
				// blocks further meter clicks until ResetPowerMeter.
				if (fill >= 1f && notCrack) {
					fill = 1f;
					inSpecialDrop = true;
				}

				EventManager.ui_UpdatePowerMeter (fill);
			
				if (inSpecialDrop)
					EventManager.gp_StartSpecialDrop();

				DragonsOwned [dindex].PowerMeterClicks = PowerBarClicks;
			}
		}

		/// <summary>
		/// Redraws the meter from the saved click count, clamped to 1; unlike AddClickToPowerMeter
		/// it never starts a special drop.
		/// </summary>
		public void SetPowerMeter(){
			float fill = PowerBarClicks / PowerBarClicksTotal;
		
			if (fill >= 1f) {
				fill = 1f;
			}
			
			EventManager.ui_UpdatePowerMeter(fill);
		}
		
		/// <summary>
		/// Ends a special drop and empties the meter. It does nothing when there is no current
		/// dragon, and the dragon's stored PowerMeterClicks is not cleared here.
		/// </summary>
		public void ResetPowerMeter(){
			int dindex = OwnedDragonIndex;
			if (dindex > -1) {
				inSpecialDrop = false;
				PowerBarFill = 0;
				PowerBarClicks = 0;
				DragonsOwned [dindex].PowerMeterMax = 100f;
				EventManager.ui_UpdatePowerMeter(0);
			}
		}
			

		/// <summary>
		/// Applies one paid purchase. Click upgrades refresh the gem click rate; Normal, Level and
		/// GPO upgrades recompute the dragon's GPS/GPO; Special upgrades boost the upgrade they
		/// affect. Each path raises QuantityOwned, multiplies CurrentCost by ExpRamp and rounds it
		/// (e.g. 100 × 1.15 = 115, then 132), hides the upgrade once QuantityMax is reached (0
		/// means no limit), and mirrors the result into the player's save list. isUpgrading stays
		/// true for the duration.
		/// </summary>
		public void AddUpgrade(UpgradeDefinition upgrade)
		{
			DragonDefinition dragon = DragonsOwned [OwnedDragonIndex];
			
			bool specialUpgrade = false;
			bool normalUpgrade = false;
			bool clickUpgrade = false;
			isUpgrading = true;
			
			switch (upgrade.UType) {
			case UpgradeType.Click:
				clickUpgrade = true;
				break;
			case UpgradeType.Normal:
			case UpgradeType.Level:
			case UpgradeType.GPO:
				normalUpgrade = true;
				break;
			case UpgradeType.Special:
				specialUpgrade = true;
				break;
			}
			
			if (clickUpgrade) {
				int gindex = DataManager.CoreData.Gems.FindIndex (d => d.ID == dragon.GemID);
				
				// UpgradeLookup gives the catalog position for an upgrade ID.
				int guindex = (int)DataManager.UpgradeLookup [upgrade.ID];
				
				if (DataManager.CoreData.Upgrades [guindex].QuantityOwned == 0) {
					DataManager.CoreData.Upgrades [guindex].CurrentCost = Mathf.Round (upgrade.CurrentCost * upgrade.ExpRamp);
					DataManager.CoreData.Upgrades [guindex].QuantityOwned += 1;
					
					if (DataManager.CoreData.Upgrades [guindex].QuantityOwned >= DataManager.CoreData.Upgrades [guindex].QuantityMax
					    && DataManager.CoreData.Upgrades [guindex].QuantityMax != 0) {
						DataManager.CoreData.Upgrades [guindex].UStatus = UpgradeStatus.Hidden;
					}
					
					int uindex = UpgradesClick.FindIndex (u => u.ID == DataManager.CoreData.Upgrades [guindex].ID);
					
					// With no save record for this click upgrade yet, one is created from the
					// upgrade; otherwise the existing record is overwritten field by field.
					if (uindex == -1) {
						UpgradeSaves s = new UpgradeSaves () {
							CurrentCost = upgrade.CurrentCost,
							DType = upgrade.DType,
							GPO = upgrade.GPO,
							GPS = upgrade.GPS,
							ID = upgrade.ID,
							QuantityOwned = upgrade.QuantityOwned,
							UStatus = upgrade.UStatus
						};
						UpgradesClick.Add (s);
						
						EventManager.DB_addUpgrade (s, UpgradeType.Click);
					} else {
						UpgradesClick [uindex].CurrentCost = upgrade.CurrentCost;
						UpgradesClick [uindex].DType = upgrade.DType;
						UpgradesClick [uindex].GPO = upgrade.GPO;
						UpgradesClick [uindex].GPS = upgrade.GPS;
						UpgradesClick [uindex].ID = upgrade.ID;
						UpgradesClick [uindex].QuantityOwned = upgrade.QuantityOwned;
						UpgradesClick [uindex].UStatus = upgrade.UStatus;
						
						EventManager.DB_addUpgrade (UpgradesClick [uindex], UpgradeType.Click);
					}
				} else {
					float newCost = upgrade.CurrentCost * upgrade.ExpRamp;
			
					DataManager.CoreData.Upgrades [guindex].QuantityOwned += 1;
					DataManager.CoreData.Upgrades [guindex].CurrentCost = Mathf.Round (newCost);
					
					if (DataManager.CoreData.Upgrades [guindex].QuantityOwned >= DataManager.CoreData.Upgrades [guindex].QuantityMax
					    && DataManager.CoreData.Upgrades [guindex].QuantityMax != 0) {
						DataManager.CoreData.Upgrades [guindex].UStatus = UpgradeStatus.Hidden;
					}
					
					int uindex = UpgradesClick.FindIndex (u => u.ID == DataManager.CoreData.Upgrades [guindex].ID);
					
					if (uindex > -1) {
						UpgradesClick [uindex].CurrentCost = DataManager.CoreData.Upgrades [guindex].CurrentCost;
						UpgradesClick [uindex].QuantityOwned = DataManager.CoreData.Upgrades [guindex].QuantityOwned;
						UpgradesClick [uindex].UStatus = DataManager.CoreData.Upgrades [guindex].UStatus;
						
						EventManager.DB_addUpgrade (UpgradesClick [uindex], UpgradeType.Click);
					}
					
				}
				
				// Recomputes the click rate of the current dragon's gem from all owned click
				// upgrades, including this one.
				calculateGemClickRate (DataManager.CoreData.Gems [gindex].ID, gindex);

				EventManager.gp_SetdORDER (upgrade.AffectUpgradeID, upgrade.dorder, UpgradeType.Click);
			
				DragonsOwned [OwnedDragonIndex].CurrentClick = upgrade.dorder;
				// Records this upgrade's dorder as the dragon's current click tier; the true flag
				// selects the click slot, while the GPO path below passes false.
				DBManager.SetClickGPO(DragonsOwned [OwnedDragonIndex].ID, upgrade.dorder, true);
			}
			
			if (normalUpgrade) {
				// An empty result means no copy of this ID is owned yet, so this is the first
				// purchase.
				List<UpgradeDefinition> us = ReturnOwnedUpgrades (upgrade.ID);
				
				if (us.Count == 0) {
					int mainindex = (int)DataManager.UpgradeLookup [upgrade.ID];
					upgrade.CurrentCost = Mathf.Round (upgrade.CurrentCost * upgrade.ExpRamp);
					upgrade.QuantityOwned += 1;

					if (upgrade.QuantityOwned >= upgrade.QuantityMax && upgrade.QuantityMax != 0) {
						upgrade.UStatus = UpgradeStatus.Hidden;
					}
					
					// Puts the passed object into the catalog slot for its ID.
					DataManager.CoreData.Upgrades [mainindex] = upgrade;
					
					UpgradeDefinition u = DataManager.CoreData.Upgrades [mainindex];
					
					UpgradeSaves s = new UpgradeSaves () {
						CurrentCost = upgrade.CurrentCost,
						DType = upgrade.DType,
						GPO = upgrade.GPO,
						GPS = upgrade.GPS,
						ID = upgrade.ID,
						QuantityOwned = upgrade.QuantityOwned,
						UStatus = upgrade.UStatus
					};

					Debug.Log("US2 - Upgrade GPO: " + s.GPO + " upgrade gpo = " + upgrade.GPO);
					
					// Level upgrades match no case here, so they get no save record or add event;
					// only the catalog entry changes.
					switch (upgrade.UType) {
					case UpgradeType.Special:
						
						int uindex = UpgradesSpecial.FindIndex (x => x.ID == upgrade.ID);
						
						if (uindex == -1) {
							UpgradesSpecial.Add (s);
						} else {
							UpgradesSpecial [uindex] = s;
						}	
						
						EventManager.DB_addUpgrade (s, UpgradeType.Special);
						
						break;
					case UpgradeType.GPO:
						// A GPO record with a GPO of 0 takes SpecialUpgradeAmount as its GPO value
						// instead.
						if(s.GPO == 0){
							s.GPO = upgrade.SpecialUpgradeAmount;
						}
						Debug.Log("US2 - Upgrade GPO: " + s.GPO);
						UpgradesGPO.Add (s);
						

						EventManager.DB_addUpgrade (s, UpgradeType.GPO);
						break;
					case UpgradeType.Normal:
						UpgradesNormal.Add (s);
						EventManager.DB_addUpgrade (s, UpgradeType.Normal);
						break;
					}
					
				} else {
					//upgrade exists, just increment it
					float newCost = upgrade.CurrentCost * upgrade.ExpRamp;
					
					// Repeat purchase: the cost is raised from the passed upgrade's CurrentCost
					// and written into the catalog entry. A save record must already exist in the
					// matching list, or the -1 index below throws.
					int gindex = (int)DataManager.UpgradeLookup [upgrade.ID];
					
					DataManager.CoreData.Upgrades [gindex].QuantityOwned += 1;
					DataManager.CoreData.Upgrades [gindex].CurrentCost = Mathf.Round (newCost);
					
					if (DataManager.CoreData.Upgrades [gindex].QuantityOwned >= DataManager.CoreData.Upgrades [gindex].QuantityMax
					    && DataManager.CoreData.Upgrades [gindex].QuantityMax != 0) {
						DataManager.CoreData.Upgrades [gindex].UStatus = UpgradeStatus.Hidden;
					}
					
					switch (upgrade.UType) {
					case UpgradeType.Special:
						
						int sindex = UpgradesSpecial.FindIndex (x => x.ID == upgrade.ID);
						
						UpgradesSpecial [sindex].CurrentCost = DataManager.CoreData.Upgrades [gindex].CurrentCost;
						UpgradesSpecial [sindex].QuantityOwned = DataManager.CoreData.Upgrades [gindex].QuantityOwned;
						UpgradesSpecial [sindex].UStatus = DataManager.CoreData.Upgrades [gindex].UStatus;
						
						EventManager.DB_addUpgrade (UpgradesSpecial [sindex], UpgradeType.Special);
						
						break;
					case UpgradeType.GPO:
						int gpindex = UpgradesGPO.FindIndex (x => x.ID == upgrade.ID);
						
						UpgradesGPO [gpindex].CurrentCost = DataManager.CoreData.Upgrades [gindex].CurrentCost;
						UpgradesGPO [gpindex].QuantityOwned = DataManager.CoreData.Upgrades [gindex].QuantityOwned;
						UpgradesGPO [gpindex].UStatus = DataManager.CoreData.Upgrades [gindex].UStatus;
						
						EventManager.DB_addUpgrade (UpgradesGPO [gpindex], UpgradeType.GPO);
						break;
					case UpgradeType.Normal:
						int nindex = UpgradesNormal.FindIndex (x => x.ID == upgrade.ID);
						
						UpgradesNormal [nindex].CurrentCost = DataManager.CoreData.Upgrades [gindex].CurrentCost;
						UpgradesNormal [nindex].QuantityOwned = DataManager.CoreData.Upgrades [gindex].QuantityOwned;
						UpgradesNormal [nindex].UStatus = DataManager.CoreData.Upgrades [gindex].UStatus;
						
						EventManager.DB_addUpgrade (UpgradesNormal [nindex], UpgradeType.Normal);
						
						break;
					}
					
				}
				
				#region DRAGON CALC
				// Sums GPS and GPO again over all owned upgrades of the dragon's type.
				calculateDragonGPS (dragon.ID, OwnedDragonIndex);
				#endregion

				//update icon cost
				EventManager.ui_UpdateUpgradeCost(upgrade.ID, upgrade.CurrentCost);

				// GPO purchases also run a condition check and record their dorder as the dragon's
				// current GPO tier.
				if (upgrade.UType == UpgradeType.GPO) {
					EventManager.gp_CheckConditions (upgrade, false);
					EventManager.gp_SetdORDER (upgrade.AffectUpgradeID, upgrade.dorder, UpgradeType.GPO);
					DragonsOwned [OwnedDragonIndex].CurrentGPO = upgrade.dorder;
					DBManager.SetClickGPO (DragonsOwned [OwnedDragonIndex].ID, upgrade.dorder, false);
				}
			}
			
			//DB update this individual upgrades stats, do stuff
			if (specialUpgrade) {
				List<UpgradeDefinition> us = ReturnOwnedUpgrades (upgrade.ID);
				
				if (us.Count == 0) {
					upgrade.CurrentCost = Mathf.Round (upgrade.CurrentCost * upgrade.ExpRamp);
					upgrade.QuantityOwned += 1;

					if (upgrade.QuantityOwned >= upgrade.QuantityMax && upgrade.QuantityMax != 0) {
						upgrade.UStatus = UpgradeStatus.Hidden;
					}

					int mainindex = (int)DataManager.UpgradeLookup [upgrade.ID];
					DataManager.CoreData.Upgrades [mainindex] = upgrade;
					UpgradeDefinition u = DataManager.CoreData.Upgrades [mainindex];
					UpgradeSaves s = new UpgradeSaves () {
						CurrentCost = upgrade.CurrentCost,
						DType = upgrade.DType,
						GPO = upgrade.GPO,
						GPS = upgrade.GPS,
						ID = upgrade.ID,
						QuantityOwned = upgrade.QuantityOwned,
						UStatus = upgrade.UStatus
					};
					
					int sindex = UpgradesSpecial.FindIndex (x => x.ID == upgrade.ID);
					
					if (sindex == -1) {
						UpgradesSpecial.Add (s);
					} else {
						UpgradesSpecial [sindex] = s;
					}				
					
					EventManager.DB_addUpgrade (s, UpgradeType.Special);
				} else {
					//upgrade exists, just increment it
					int mainindex = (int)DataManager.UpgradeLookup [upgrade.ID];
					DataManager.CoreData.Upgrades [mainindex].QuantityOwned += 1;
					DataManager.CoreData.Upgrades [mainindex].CurrentCost = Mathf.Round (DataManager.CoreData.Upgrades [mainindex].CurrentCost * DataManager.CoreData.Upgrades [mainindex].ExpRamp);

					if (DataManager.CoreData.Upgrades [mainindex].QuantityOwned >= DataManager.CoreData.Upgrades [mainindex].QuantityMax
					    && DataManager.CoreData.Upgrades [mainindex].QuantityMax != 0) {
						DataManager.CoreData.Upgrades [mainindex].UStatus = UpgradeStatus.Hidden;
					}
					
					int sindex = UpgradesSpecial.FindIndex (x => x.ID == upgrade.ID);
					
					UpgradesSpecial [sindex].CurrentCost = DataManager.CoreData.Upgrades [mainindex].CurrentCost;
					UpgradesSpecial [sindex].QuantityOwned = DataManager.CoreData.Upgrades [mainindex].QuantityOwned;
					UpgradesSpecial [sindex].UStatus = DataManager.CoreData.Upgrades [mainindex].UStatus;
					
					EventManager.DB_addUpgrade (UpgradesSpecial [sindex], UpgradeType.Special);
				}

				//recalc dragon and gem click stuff
				calculateUpgradeRates (upgrade);
				//also a little extra here, find the normal that its attached to and update it's dorder there for rendering new button
				int nindex = UpgradesNormal.FindIndex (c => c.ID == upgrade.AffectUpgradeID);
				
				if (nindex != -1) {
					// Stores the Special's tier on the affected Normal, in both its save record
					// and its catalog entry, so the next Special in the chain can be shown.
					UpgradesNormal [nindex].CurrentSPC = upgrade.dorder;
					
					EventManager.DB_addUpgrade (UpgradesNormal [nindex], UpgradeType.Normal);
					
					
					int uindex = (int)DataManager.UpgradeLookup [upgrade.AffectUpgradeID];
					
					DataManager.CoreData.Upgrades[uindex].CurrentSPC = upgrade.dorder;
				}
				
				EventManager.gp_SetdORDER (upgrade.AffectUpgradeID, upgrade.dorder,UpgradeType.Special  );
			}

			// Counts purchases of every type; the condition check runs after all state changes
			// above.
			TotalUpgrades++;
			EventManager.gp_CheckConditions (upgrade, true);
			isUpgrading = false;
		}

		/// <summary>
		/// Credits the current dragon and both session totals, then persists. Nothing happens when
		/// there is no current dragon. A negative value lowers the lifetime total as well.
		/// </summary>
		public void AddValueToCurrentDragon (float v)
		{
			int dindex = OwnedDragonIndex;
			
			if (dindex < 0)
				return;
			
			DragonsOwned [OwnedDragonIndex].TotalGemsOwned += v;
			DragonsOwned [OwnedDragonIndex].LifetimeGemsOwned += v;
			TotalLifetimeGems += v;
			TotalCurrentGems += v;

			DBManager.UpdateDragonGems (CurrentDragon, DragonsOwned [OwnedDragonIndex].TotalGemsOwned, DragonsOwned [OwnedDragonIndex].LifetimeGemsOwned);
		}
		
		/// <summary>
		/// Credits the dragon with this ID and TotalLifetimeGems, but not TotalCurrentGems, even
		/// when the ID is the current dragon. An unowned ID gives index -1 and throws.
		/// </summary>
		public void AddValueToDragon (int id, float v)
		{
			int dindex = DragonsOwned.FindIndex (x => x.ID == id);
			
			DragonsOwned [dindex].TotalGemsOwned += v;
			DragonsOwned [dindex].LifetimeGemsOwned += v;
			TotalLifetimeGems += v;
			
			DBManager.UpdateDragonGems (DragonsOwned [dindex].ID, DragonsOwned [dindex].TotalGemsOwned, DragonsOwned [dindex].LifetimeGemsOwned);
		}
		
		/// <summary>
		/// Click rate = (1 + sum of additive amounts) × product of multiplier amounts; e.g.
		/// additive 1 and 2 with one ×2 multiplier give (1 + 1 + 2) × 2 = 8. The player's Gems list
		/// is written at the catalog index, so both lists must keep the same order.
		/// </summary>
		private void calculateGemClickRate (int id, int gindex = -1)
		{
			int gemindex = gindex == -1 ? DataManager.CoreData.Gems.FindIndex (x => x.ID == id) : gindex;
			
			float rate = 1f;

			//get click rate update upgrades
			
			List<UpgradeDefinition> upgradesSpecial = ReturnGemUpgrades (DataManager.CoreData.Gems [gemindex], false);
			List<UpgradeDefinition> upgradesMulti = ReturnGemUpgrades (DataManager.CoreData.Gems [gemindex], true);
			float upgradequantity = 0f;
			
			for (int i=0; i<upgradesSpecial.Count; i++) {
				rate += upgradesSpecial [i].SpecialUpgradeAmount;
			}
			for (int i=0; i<upgradesMulti.Count; i++) {
				rate *= upgradesMulti [i].SpecialUpgradeAmount;
			}
			
			DataManager.CoreData.Gems [gemindex].ClickRate = rate;
			Gems [gemindex].ClickRate = rate;
			
			EventManager.DB_updateClickRate (Gems [gemindex].ID, rate);
		}

		/// <summary>
		/// GPS = Σ QuantityOwned × GPS over owned upgrades of the dragon's type (all UTypes); GPO =
		/// Σ GPO over GPO-type upgrades only, not multiplied by quantity. Example: 3 copies at GPS
		/// 2 plus one GPO upgrade with GPO 0.1 give GPS 6 and GPO 0.1. A passed dindex skips the
		/// lookup and must match the id. Unowned IDs return silently.
		/// </summary>
		public void calculateDragonGPS(int id, int dindex = -1){
			int _index = dindex == -1 ? DragonsOwned.FindIndex (x => x.ID == id) : dindex;
			
			if (_index < 0)	return;
			
			float t = 0f;
			float gpo = 0f;
			
			List<UpgradeDefinition> u = ReturnOwnedUpgrades (DragonsOwned [_index].DType);
			
			for (int j=0; j<u.Count; j++) {
				float gps = u [j].QuantityOwned * u [j].GPS;
				t += gps;
				
				if (u [j].UType == UpgradeType.GPO) {
					gpo += u [j].GPO;
				}
			}
			DragonsOwned [_index].GPS = t;
			DragonsOwned [_index].GPO = gpo;
			
			EventManager.DB_updateGPS (DragonsOwned [_index].ID, DragonsOwned [_index].GPS, DragonsOwned [_index].GPO);
		}


		/// <summary>
		/// Boosts the affected upgrade's per-copy GPS by multiplying or adding the Special's
		/// amount, e.g. GPS 2 becomes 4 with ×2 or 2.5 with +0.5. The effect builds on itself with
		/// each purchase.
		/// </summary>
		public void calculateUpgradeRates (UpgradeDefinition upgrade)
		{
			int uindex = (int)DataManager.UpgradeLookup [upgrade.AffectUpgradeID];
			
			UpgradeDefinition u = DataManager.CoreData.Upgrades [uindex];
			
			int gindex = (int)DataManager.UpgradeLookup [u.ID];

			if (upgrade.UseMultiplier) {
				u.GPS *= upgrade.SpecialUpgradeAmount;
			} else {
				u.GPS += upgrade.SpecialUpgradeAmount;
			}

			
			DataManager.CoreData.Upgrades [gindex] = u;
			
			List<DragonDefinition> dragons = ReturnOwnedDragonByUpgradeType (upgrade.DType);
			
			for (int i=0; i<dragons.Count; i++) {
				calculateDragonGPS (dragons [i].ID);
			}
		}

		#region ObseleteLavaStuff
		/// <summary>
		/// Returns -13 when there is no current dragon or when the stored position is exactly 0.
		/// </summary>
		public float CurrentLavaLevel ()
		{
			if (OwnedDragonIndex < 0)
				return -13f;
			
			return DataManager.DynData.LavaCurrentPosition == 0f ? -13f : DataManager.DynData.LavaCurrentPosition;
		}
		
		/// <summary>
		/// A click raises the lava by LavaClickRate × LavaScreenHeight × 1.15; a non-click lowers
		/// it by LavaGravity × height × 0.35 (0.45 at Triple). The level is clamped between the
		/// bottom and top bounds and then becomes a fraction of the height above the bottom: 0.45
		/// or more gives Double, above 0.88 gives Triple, and anything lower gives Single. Example:
		/// bottom -13, height 20 and level 0 give 0.65, which is Double.
		/// </summary>
		public void adjustlava (bool isclick)
		{
			int dindex = OwnedDragonIndex;
			
			if (dindex < 0)
				return;


			float diminish = 0.35f;

			switch (DragonsOwned[dindex].LavaMultiplier) {
				case LavaStatus.Double:
					diminish = .35f;
					break;
				case LavaStatus.Triple:
					diminish = .45f;
					break;
			}

			float lavaLevelMult = isclick ?	
					DragonsOwned [dindex].LavaClickRate  * LavaScreenHeight * 1.15f: 
					-(DragonsOwned [dindex].LavaGravity  * LavaScreenHeight) * diminish;
			
			float lvl = DataManager.DynData.LavaCurrentPosition + lavaLevelMult;
			
			DataManager.DynData.LavaCurrentPosition = lvl;
			
			bool gameOver = false;
			
			if (lvl > DataManager.DynData.LavaTopBounds) {
				gameOver = false;
				lvl = DataManager.DynData.LavaTopBounds + 0;
			}
			
			if (lvl < DataManager.DynData.LavaBottomBounds) {
				gameOver = false;
				lvl = DataManager.DynData.LavaBottomBounds + 0;
			}
			
			DataManager.DynData.LavaCurrentPosition = lvl;
			
			float tempLava = (-DataManager.DynData.LavaBottomBounds + lvl) / LavaScreenHeight;
			
			if (tempLava >= .45f) {
				
				if (tempLava > .88f) {
					
					if(DragonsOwned [dindex].LavaMultiplier != LavaStatus.Triple){
						EventManager.ui_SpawnClickBonusLabel("Ultra Click Boost!",new Vector3(0f,-12,0f), true);
					}
					DragonsOwned [dindex].LavaMultiplier = LavaStatus.Triple;
					
				} else {
					
					// The boost label appears on entering Double only below 0.8, so falling from
					// Triple into the 0.8–0.88 band changes the state without a label.
					if(DragonsOwned [dindex].LavaMultiplier != LavaStatus.Double && tempLava < .8f){
						EventManager.ui_SpawnClickBonusLabel("Click Boost!",new Vector3(0f,-12,0f), true);
					}
					DragonsOwned [dindex].LavaMultiplier = LavaStatus.Double;
				
				}
				
			} else {
				DragonsOwned [dindex].LavaMultiplier = LavaStatus.Single;
			}
		}
		#endregion

		/// <summary>
		/// Returns the same name whichever dragon is current.
		/// </summary>
		public string ReturnSpecialName ()
		{
            return "SpecialDropEarth";
		}
		
		/// <summary>
		/// Sets the key-chance flag on an owned dragon; an unowned ID throws.
		/// </summary>
		public void RunKeyChance (int id, bool inchance)
		{
			int index = DragonsOwned.FindIndex (x => x.ID == id);
			DragonsOwned [index].RunKeyChance = inchance;
		}

		/// <summary>
		/// An id of 0 means the current dragon; through ReturnOwnedDragon an unowned ID falls back
		/// to the catalog entry.
		/// </summary>
		public bool IsInKeyChance(int id = 0){
			if (id == 0)
				id = CurrentDragon;
			
			DragonDefinition d = ReturnOwnedDragon (id);
			return d.RunKeyChance;
		}

		/// <summary>
		/// Unlocks a dragon by paying KeyCost in keys, or for free when it is ShareLock and the
		/// share count is at least 5; ShareLock dragons never deduct keys. The object taken from
		/// GamePlayDragons is the catalog dragon itself when unowned, so changing its phase and
		/// adding it to DragonsOwned puts that same object in the owned list.
		/// </summary>
		public void PurchaseDragon(int id){
			
			DragonDefinition dragon = ReturnGamePlayDragon(id);
			
			if (TotalKeys >= dragon.KeyCost || (dragon.Phase == DragonPhase.ShareLock && DataManager.Options.MyShareCount >= 5)) {

				if(dragon.Phase != DragonPhase.ShareLock)
				{UpdateKeyInventory (UpdateMathType.Minus, dragon.KeyCost);}

				dragon.Phase = DragonPhase.Egg;
				
				DragonsOwned.Add (dragon);
				
				PopulateDragonList ();
				
				// Only IDs below 13 switch to the new dragon and play the reveal; others are only
				// added and saved.
				if (id < 13) {
					calculateDragonGPS (id);
					CurrentDragon = id;
					OwnedDragonIndex = DragonsOwned.FindIndex (x => x.ID == dragon.ID);

					PopulateDragonList ();
					
					SetDragonIndex (CurrentDragon);
					
					EventManager.NewsFlash ("You are now the proud owner of, " + dragon.Name + ", the " + dragon.DType.ToString () + " dragon!");
					EventManager.gp_SetDragonPhase (CurrentDragon, dragon.Phase,true);
					EventManager.RevealDragon ();
					EventManager.gp_GemChange ();
					EventManager.gp_TransitionsCompleted();
				}
				
				EventManager.DB_addDragon (dragon);
				
			} else {
				EventManager.NewsFlash ("You do not have enough keys to unlock this dragon!");
				EventManager.ui_ShowHideSingleUIScreen(UIScreens.ModalPurchase,true,true);
			}
		}

		/// <summary>
		/// Caches the catalog index of the last upgrade ID, so repeated buys of the same upgrade
		/// skip the lookup. PurchaseOnly upgrades cost RealCost in keys; the others cost
		/// CurrentCost in the current dragon's gems. A locked upgrade only logs, and a shortfall
		/// shows a message.
		/// </summary>
		public void PurchaseUpgrade (int upgradeid)
		{
			int index = lastpurchaseindex;
			//update the index number if its a new upgrade to purchase
			if (upgradeid != lastpurchaseid) {
				index = (int)DataManager.UpgradeLookup [upgradeid];
				lastpurchaseid = upgradeid;
				lastpurchaseindex = index;
			}


			int dragonIndex = OwnedDragonIndex;

			
			if (index >= 0) {
				bool purchased = false;
				bool islocked = false;
				bool fail = false;
				
				
				if(DataManager.CoreData.Upgrades[index].PurchaseOnly){
				
					if (DataManager.CoreData.Upgrades [index].RealCost <= TotalKeys  && !DataManager.CoreData.Upgrades [index].Locked) {
						UpdateKeyInventory (UpdateMathType.Minus,
						                DataManager.CoreData.Upgrades [index].RealCost);
						
						purchased = true;
						
					} else if (DataManager.CoreData.Upgrades [index].Locked) {
						islocked = true;
					} else {
						fail = true;
					}
					
				}else{
					if (DataManager.CoreData.Upgrades [index].CurrentCost <= DragonsOwned[dragonIndex].TotalGemsOwned && !DataManager.CoreData.Upgrades [index].Locked) {
					
				// Payment is taken before AddUpgrade raises CurrentCost, so this purchase is
				// charged the cost shown before the buy.
				DragonsOwned[dragonIndex].TotalGemsOwned -= DataManager.CoreData.Upgrades [index].CurrentCost;
						TotalCurrentGems -= DataManager.CoreData.Upgrades [index].CurrentCost;
						purchased = true;
						
					} else if (DataManager.CoreData.Upgrades [index].Locked) {
						islocked = true;
					} else {
						fail = true;
					}
				}
				
				
				if (purchased) {
					
					
					AddUpgrade (DataManager.CoreData.Upgrades [index]);
					
					if (DataManager.CoreData.Upgrades [index].UseEvent) {
						EventManager.gp_OnUpgradePurchase (DataManager.CoreData.Upgrades [index].UpgradeEvent,
						                                  DataManager.CoreData.Upgrades [index].UpgradeEventValue);
					}
					
					EventManager.NewsFlash (DataManager.CoreData.Upgrades [index].Description);

					// After AddUpgrade, this upgrade's raised cost is sent under the ID of the
					// upgrade it affects.
					if (DataManager.CoreData.Upgrades [index].AffectUpgradeID > 0) {
						EventManager.ui_UpdateUpgradeCost (DataManager.CoreData.Upgrades [index].AffectUpgradeID,
						                                   DataManager.CoreData.Upgrades [index].CurrentCost);
					}
				}
				
				if (islocked) {
					Debug.Log ("upgrade " + DataManager.CoreData.Upgrades [index].Name + " is locked");
				}
				
				if (fail) {
					string message = DataManager.CoreData.Upgrades [index].PurchaseOnly ? "Not Enough Keys!" 
					: "Not Enough Gems!";
					EventManager.NewsFlash (message);
				}
				
			}
		}

		/// <summary>
		/// Wraps around the gameplay list without changing any state; e.g. with 5 dragons, next
		/// from 4 gives 0 and previous from 0 gives 4. It expects ListDragonIndex to be set.
		/// </summary>
		public int NextDragonIndex (SwitchDirection dir)
		{

			int dindex = 0;
			int index = ListDragonIndex;

			switch (dir) {
			case SwitchDirection.next:
				dindex = index == GamePlayDragons.Count - 1 ? 0 : index + 1;
				break;
			case SwitchDirection.previous:
				dindex = index == 0 ? GamePlayDragons.Count - 1 : index - 1;
				break;
			}
			
			return dindex;

		}

		/// <summary>
		/// Sets all three indexes for one ID, each -1 where the dragon is absent. A passed
		/// currentIndex skips the owned-list lookup.
		/// </summary>
		public void SetDragonIndex (int id, int currentIndex = -1)
		{
			int dindex = currentIndex;
			
			if (dindex == -1)
				dindex = DragonsOwned.FindIndex (x => x.ID == id);


			OwnedDragonIndex = dindex;

			
			ListDragonIndex = GamePlayDragons.FindIndex (x => x.ID == id);
			
			CoreDragonIndex = DataManager.Dragons.Dragons.FindIndex (x => x.ID == id);
		}

		/// <summary>
		/// Switches the current dragon. CurrentDragon changes even when the dragon is unowned, and
		/// the method then returns early. Otherwise it refreshes the totals and credits offline
		/// gems unless DataManager.RanGPO is set, in which case the flag is consumed instead. It
		/// also resets the lava to the bottom and redraws the meter.
		/// </summary>
		public void LoadSwitchedDragonStats (int id)
		{
			CurrentDragon = id;

			SetDragonIndex (id);

			int dindex = OwnedDragonIndex;

			if (OwnedDragonIndex < 0)
				return;
				
			TotalGPS = ReturnCurrentDragonGPS ();
			TotalCurrentGems = ReturnCurrentDragonGems ();
			if (DataManager.RanGPO) {
				DataManager.RanGPO = false;
			} else {
				SetSwitchedGPO ();
			}
			
			DataManager.DynData.LavaCurrentPosition = DataManager.DynData.LavaBottomBounds;
			
			// The owned index can be used in GamePlayDragons because owned dragons fill the first
			// positions there in the same order.
			GamePlayDragons [dindex] = DragonsOwned [dindex];
			SetPowerMeter ();

		}
		
		/// <summary>
		/// Tier 1 (dorder 1) is always shown; a higher tier is shown only when the tier below it in
		/// the same chain is owned. For Click upgrades the chain is the current dragon type plus
		/// the same AffectUpgradeID; for the others it is any non-Normal upgrade with the same
		/// AffectUpgradeID. An unknown ID returns false, and errors are logged and treated as not
		/// shown.
		/// </summary>
		public bool IsUpgradeAvailableToShow (int id)
		{
			bool toshow = false;
			int sindex = DataManager.CoreData.Upgrades.FindIndex (y => y.ID == id);
			if (sindex >= 0) {
				if (DataManager.CoreData.Upgrades [sindex].dorder == 1) {
					toshow = true;
				} else {
					
					int uindex = -1;
					
					try {

						if (DataManager.CoreData.Upgrades [sindex].UType == UpgradeType.Click) {
							uindex = DataManager.CoreData.Upgrades.FindIndex (x => x.dorder == DataManager.CoreData.Upgrades [sindex].dorder - 1
							                                                   && x.DType == DragonsOwned [OwnedDragonIndex].DType
							                                          && x.UType == UpgradeType.Click && x.AffectUpgradeID == DataManager.CoreData.Upgrades [sindex].AffectUpgradeID && x.QuantityOwned > 0);
						} else {
							uindex = DataManager.CoreData.Upgrades.FindIndex (x => x.AffectUpgradeID == DataManager.CoreData.Upgrades [sindex].AffectUpgradeID
							                                          && x.UType != UpgradeType.Normal && x.dorder == DataManager.CoreData.Upgrades [sindex].dorder - 1 && x.QuantityOwned > 0);
						}
					
					} catch (Exception ex) {
						Debug.LogError (ex.Message + " : " + ex.StackTrace);
					}
					
					if (uindex >= 0)
						toshow = true;
				}
			}
			return toshow;
		}

	/// <summary>
	/// Same rule as the ID overload, applied to an upgrade object without a catalog lookup.
	/// </summary>
	public bool IsUpgradeAvailableToShow (UpgradeDefinition u)
		{
		bool toshow = false;
		  if (u.dorder == 1) {
					toshow = true;
				} else {
					
					int uindex = -1;
					
					try {

						if (u.UType == UpgradeType.Click) {
							uindex = DataManager.CoreData.Upgrades.FindIndex (x => x.dorder == u.dorder - 1
							                                                   && x.DType == DragonsOwned [OwnedDragonIndex].DType
							                                          && x.UType == UpgradeType.Click && x.AffectUpgradeID == u.AffectUpgradeID && x.QuantityOwned > 0);
						} else {
							uindex = DataManager.CoreData.Upgrades.FindIndex (x => x.AffectUpgradeID == u.AffectUpgradeID
							                                          && x.UType != UpgradeType.Normal && x.dorder == u.dorder - 1 && x.QuantityOwned > 0);
						}
					
					} catch (Exception ex) {
						Debug.LogError (ex.Message + " : " + ex.StackTrace);
					}
					
					if (uindex >= 0)
						toshow = true;
				}
		
		return toshow;
	}

	/// <summary>
	/// Has no dorder 1 shortcut: for tier 1 it searches for an owned tier 0, and shows the upgrade
	/// only if one exists.
	/// </summary>
	public bool IsUpgradeAvailableToShow(int dorder, UpgradeType utype, int affectUpgradeID){
		
		bool toshow = false;
		try {
			
			int uindex;
			
			if (utype == UpgradeType.Click) {
				uindex = DataManager.CoreData.Upgrades.FindIndex (x => x.dorder == dorder - 1
				                                                   && x.DType == DragonsOwned [OwnedDragonIndex].DType
				                                          && x.UType == UpgradeType.Click && x.AffectUpgradeID == affectUpgradeID && x.QuantityOwned > 0);
			} else {
				uindex = DataManager.CoreData.Upgrades.FindIndex (x => x.AffectUpgradeID == affectUpgradeID
				                                          && x.UType != UpgradeType.Normal && x.dorder == dorder - 1 && x.QuantityOwned > 0);
			}
			
			if (uindex >= 0)
				toshow = true;
			
		} catch (Exception ex) {
			Debug.LogError (ex.Message + " : " + ex.StackTrace);
		}
		
		
		return toshow;
		
	}
	}
}
