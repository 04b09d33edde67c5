/*
 * Evaluates unlock conditions each time the check-conditions event fires, marking met conditions
 * and unlocking or hiding upgrades. checkConditions first tests the given upgrade's unmet
 * threshold and true/false conditions, then every unmet global condition in core data. Unless told
 * to skip, it then runs itself again once for each hidden upgrade with the skip flag set, so the
 * recursion stops after one level. Threshold tests go through isGTEUnlock and true/false tests
 * through isBoolUnlock, and the parse methods turn a passing test into state changes on
 * DataManager, StoryManager or AchievementManager data plus EventManager notifications. All of
 * that state lives in those shared static holders; this component keeps no fields of its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Dragons.Definitions;

/// <summary>
/// Class for managing game conditions. 
/// Checks conditions for dragons and upgrades whenever the check-conditions event fires. 
/// When a valid condition is met, execute the correct response, and set this condition to "hasbeen met."
/// </summary>
public class ConditionManager : MonoBehaviour {

    /// <summary>
    /// Subscribing on enable and unsubscribing on disable means a disabled manager receives no
    /// checks.
    /// </summary>
    void OnEnable()
    {
        EventManager.gp_checkconditionsEvent += new EventManager.gp_checkconditions(checkConditions);
    }

    void OnDisable()
    {
        // Removal with a fresh delegate instance still works because C# delegates compare equal
        // when they wrap the same method on the same target.
        EventManager.gp_checkconditionsEvent -= new EventManager.gp_checkconditions(checkConditions);
    }

    /// <summary>
    /// skipConditionOnly is true only for the recursive calls made at the end of this method, which
    /// keeps each of those calls from recursing again.
    /// </summary>
    void checkConditions(UpgradeDefinition upgrade, bool skipConditionOnly = false)
    {
        bool any_conditions_exist = false;
        List<ConditionDefinition> upgradeBaseConditions = new List<ConditionDefinition>();
        // Only conditions not yet met are evaluated; met ones are skipped.
        upgradeBaseConditions = upgrade.Conditions.FindAll(x => !x.ConditionMet);
        if (upgradeBaseConditions.Count > 0)
        {
            List<ConditionDefinition> conditionsGTE = new List<ConditionDefinition>();
            List<ConditionDefinition> conditionsBool = new List<ConditionDefinition>();
            // Only the two threshold kinds are handled per upgrade here; conditions of any other
            // type on the upgrade are ignored by this branch.
            conditionsGTE = upgradeBaseConditions.FindAll(x=>x.CType == ConditionType.GreaterThanEqualTo);
            conditionsBool = upgradeBaseConditions.FindAll(x=>x.CType == ConditionType.TrueFalse);
            if (conditionsGTE.Count > 0)
            {
                for (int i = 0; i < conditionsGTE.Count;i++)
                {
                    // The upgrade itself is passed along because the UpgradeQTY test compares
                    // against its QuantityOwned.
                    parseConditionUpgradeGTE(conditionsGTE[i], upgrade);
                }
            }
            // True/false conditions are tested after all threshold ones on this upgrade.
            if (conditionsBool.Count > 0)
            {
                for (int i = 0; i < conditionsBool.Count; i++)
                {
                    parseConditionUpgradeBool(conditionsBool[i]);
                }
            }
        }
        else
        {
            // Reached when the upgrade has no unmet conditions, including when it has none at all.
            // Non-Normal upgrades are then hidden and removed from the UI, while Normal ones keep
            // their status.
            if (upgrade.UType != UpgradeType.Normal)
            {
                upgrade.UStatus = UpgradeStatus.Hidden;
                EventManager.ui_ShowUpgrade(false, upgrade.ID);
            }
        }
        List<ConditionDefinition> unMetConditions = new List<ConditionDefinition>();
        // Scans for the first unmet global condition, then collects every unmet one in a single
        // FindAll and stops. Example: met, unmet, unmet gives a list of the last two. If all are
        // met, the list stays empty and the dispatch below is skipped.
        for (int s = 0; s < DataManager.CoreData.Conditions.Count;s++)
        {
            any_conditions_exist = false;
            if (!DataManager.CoreData.Conditions[s].ConditionMet)
            {
                any_conditions_exist = true;
            }
            if (any_conditions_exist)
            {
                unMetConditions = DataManager.CoreData.Conditions.FindAll(x => !x.ConditionMet);
                break;
            }
        }
        /* Check Other correct conditions */
        if (unMetConditions.Count != 0)
        {
            for (int x = 0; x < unMetConditions.Count; x++)
            {
                switch (unMetConditions[x].CType)
                {
                    // Event-based conditions are not evaluated here and stay unmet in this pass.
                    case (ConditionType.EventBased):
                        break;
                    case (ConditionType.GreaterThanEqualTo):
                        parseConditionDragonGTE(unMetConditions[x]);
                        break;
                    case (ConditionType.TrueFalse):
                        parseConditionDragonBool(unMetConditions[x]);
                        break;
                }

            }
        }
        // Each hidden upgrade is rechecked with the flag set, so the global pass above also runs
        // once more for every hidden upgrade.
        if (!skipConditionOnly)
        {
            List<UpgradeDefinition> tmpHidden = DataManager.player.ReturnHiddenUpgrades();
            for (int x = 0; x < tmpHidden.Count; x++)
            {
                Debug.Log("Checking ConditionOnly For " + tmpHidden[x].Name);
                checkConditions(tmpHidden[x], true);
            }
        }
    }

    /// <summary>
    /// This overload returns false for every input, so callers that use it never enter their unlock
    /// branch.
    /// </summary>
    bool isGTEUnlock(ConditionDefinition c, DragonDefinition _d1)
    {
        return false;
    }
    /// <summary>
    /// Compares the condition's ConditionAmount threshold with a live value chosen by the condition
    /// name. Every comparison is inclusive, so reaching the amount exactly passes, and unknown
    /// names return false.
    /// </summary>
    bool isGTEUnlock(UpgradeDefinition _parentU, ConditionDefinition c, DragonDefinition _d1)
    {
        bool result = false;
        switch (c.Name)
        {

            case (ConditionName.GemCount):
                // Example: an amount of 50 with 49.5 lifetime gems fails; with 50 it passes.
                float totalfloat = _d1.LifetimeGemsOwned;
                if (totalfloat >= c.ConditionAmount)
                    result = true;
                return result;

            case (ConditionName.UpgradeCount):
                // Counts owned upgrades of the condition's dragon type, not of the dragon passed
                // in.
                List<UpgradeDefinition> tmpU1 = DataManager.player.ReturnOwnedUpgrades(c.DType);
                int ownedU1 = tmpU1.Count;
                if (ownedU1 >= c.ConditionAmount)
                    result = true;
                return result;

            case (ConditionName.UpgradeQTY):
                // Uses the upgrade that carries the condition, so the test is on that upgrade's
                // own purchase count.
                if (_parentU.QuantityOwned >= c.ConditionAmount)
                    result = true;
                return result;

            case (ConditionName.SingleGPS):
                if (c.ConditionAmount <= _d1.GPS)
                    result = true;
                return result;
            case (ConditionName.AllGPS):
                // Compares against the summed GPS of all owned dragons as returned by the player
                // data.
                if (c.ConditionAmount <= DataManager.player.ReturnAllDragonGPS())
                    result = true;
                return result;

            case (ConditionName.SpecialUpgrade):
                // Counts the player's owned Special upgrades, whatever their dragon type.
                List<UpgradeDefinition> tmpU2 = DataManager.player.ReturnOwnedUpgrades(UpgradeType.Special);
                if (c.ConditionAmount <= tmpU2.Count)
                    result = true;
                return result;
            case (ConditionName.DragonCount):
                if (c.ConditionAmount <= DataManager.player.DragonsOwned.Count)
                    result = true;
                return result;
            case (ConditionName.GPOLevel):
                if (c.ConditionAmount <= _d1.GPO)
                    result=true;
                return result;
            default:
                return result;
        }
    }
    
    /// <summary>
    /// Unlocks the story named by TargetItemID when the threshold test passes and adds it for the
    /// owned dragon of the condition's type.
    /// </summary>
    void parseConditionStoryGTE(ConditionDefinition c)
    {
       
        DragonDefinition _d = DataManager.player.ReturnOwnedDragon(c.DType);
        bool unlockClause = isGTEUnlock(c,_d);
        if (unlockClause)
        {
            StoryDefinition _us = new StoryDefinition();
            // If no story has the target ID, _us stays a new instance and the index lookups below
            // go by that instance's default ID.
            for (int i = 0; i < StoryManager.AllStories.StoryList.Count; i++)
            {
                if (StoryManager.AllStories.StoryList[i].ID == c.TargetItemID)
                {
                    _us = StoryManager.AllStories.StoryList[i];
                    break;
                }
            }
            int storyindex = StoryManager.AllStories.StoryList.FindIndex(x => x.ID == _us.ID);
            int coreindex = StoryManager.AllStories.StoryList[storyindex].Conditions.FindIndex(x => x.ID == c.ID);
            // The flag is set on the entry in the story's Conditions list whose ID matches c, and
            // the story is unlocked before it is added.
            StoryManager.AllStories.StoryList[storyindex].Conditions[coreindex].ConditionMet = true;
            StoryManager.AllStories.StoryList[storyindex].Locked = false;
            StoryManager.AddNewStory(_us,_d.ID);
            if (c.UsesEvent)
            {
                EventManager.gp_OnConditionMet(c.ConditionEvent, c.ConditionEventValue);
            }
        }
    }
    /// <summary>
    /// Same flow as the story version, for achievements; the achievement list is saved right after
    /// the condition and lock state change.
    /// </summary>
    void parseConditionAchievementGTE(ConditionDefinition c)
    {
       
        DragonDefinition _d = DataManager.player.ReturnOwnedDragon(c.DType);
        bool unlockClause = isGTEUnlock(c,_d);
        if (unlockClause)
        {
            AchievementDefinition _us = new AchievementDefinition();
            for (int i = 0; i < AchievementManager.AllAchievements.AchievementList.Count; i++)
            {
                if (AchievementManager.AllAchievements.AchievementList[i].ID == c.TargetItemID)
                {
                    _us = AchievementManager.AllAchievements.AchievementList[i];
                    break;
                }
            }
            int achievementindex = AchievementManager.AllAchievements.AchievementList.FindIndex(x => x.ID == _us.ID);
            int coreindex = AchievementManager.AllAchievements.AchievementList[achievementindex].Conditions.FindIndex(x => x.ID == c.ID);
            AchievementManager.AllAchievements.AchievementList[achievementindex].Conditions[coreindex].ConditionMet = true;
            AchievementManager.AllAchievements.AchievementList[achievementindex].Locked = false;
            AchievementManager.SaveAchievements();

            if (c.UsesEvent)
            {
                EventManager.gp_OnConditionMet(c.ConditionEvent, c.ConditionEventValue);
            }
        }
    }
    /// <summary>
    /// TargetItemID names a second upgrade that becomes visible when this condition on upgrade
    /// passes. The test always uses the currently selected owned dragon at OwnedDragonIndex.
    /// </summary>
    void parseConditionUpgradeGTE(ConditionDefinition c, UpgradeDefinition upgrade)
    {
        DragonDefinition tmpD = DataManager.player.DragonsOwned[DataManager.player.OwnedDragonIndex];

        bool unlockClause = isGTEUnlock(upgrade,c, tmpD);
        if (unlockClause)
        {
            UpgradeDefinition tmpUstatus = new UpgradeDefinition();
            // A negative index from the lookup means the target counts as absent, and only the
            // event step below can then run.
            int corestatusindex = (int)DataManager.UpgradeLookup[c.TargetItemID];
            if (corestatusindex > -1)
            {
                tmpUstatus = DataManager.CoreData.Upgrades[corestatusindex];
            }
            // A Hidden target is not unlocked and the condition is not marked met, so it is tested
            // again on the next check.
            if (corestatusindex > -1 && tmpUstatus.UStatus != UpgradeStatus.Hidden)
            {

                int coreindex = (int)DataManager.UpgradeLookup[upgrade.ID];
                int conditionindex = DataManager.CoreData.Upgrades[coreindex].Conditions.FindIndex(x => x.ID == c.ID);
                // Marks the condition both in core data and on the passed object; the core upgrade
                // must hold a condition with c's ID.
                DataManager.CoreData.Upgrades[coreindex].Conditions[conditionindex].ConditionMet = true;
                c.ConditionMet = true;

                // A non-Normal carrier whose condition passes is hidden, and when it names an
                // affected upgrade, that upgrade's cost is pushed to the UI with 0.
                if (upgrade.UType != UpgradeType.Normal)
                {
                    upgrade.UStatus = UpgradeStatus.Hidden;
                    EventManager.ui_ShowUpgrade(false, upgrade.ID);
                    if (upgrade.AffectUpgradeID > 0)
                    {
                        EventManager.ui_UpdateUpgradeCost(upgrade.AffectUpgradeID, 0);
                    }
                }
                else
                {
                    // For a Normal carrier with a Special target, a save record copied from the
                    // target with status Available is added to the player's special list and
                    // passed to DB_addUpgrade.
                    if (tmpUstatus.UType == UpgradeType.Special)
                    {
                        UpgradeSaves unlockedUpgrade = new UpgradeSaves
                        {
                            CurrentCost = tmpUstatus.CurrentCost,
                            DType = tmpUstatus.DType,
                            GPO = tmpUstatus.GPO,
                            GPS = tmpUstatus.GPS,
                            ID = tmpUstatus.ID,
                            QuantityOwned = tmpUstatus.QuantityOwned,
                            UStatus = UpgradeStatus.Available
                        };
                        DataManager.player.UpgradesSpecial.Add(unlockedUpgrade);
                        EventManager.DB_addUpgrade(unlockedUpgrade, UpgradeType.Special);
                    }
                }
                // The target's status becomes New in every passing case, after any special save
                // record has been built with Available.
                tmpUstatus.UStatus = UpgradeStatus.New;
                // Met condition IDs are grouped per upgrade: an existing MetConditions entry gets
                // the ID appended, otherwise a new entry is created. Either way DB_addCon is
                // raised with the same upgrade and condition pair.
                int _pidx = DataManager.player.Conditions.FindIndex(x => x.upgradeID == DataManager.CoreData.Upgrades[coreindex].ID);
                if (_pidx > -1)
                {
                    DataManager.player.Conditions[_pidx].CID.Add(DataManager.CoreData.Upgrades[coreindex].Conditions[conditionindex].ID);
                    EventManager.DB_addCon(DataManager.player.Conditions[_pidx].upgradeID, DataManager.CoreData.Upgrades[coreindex].Conditions[conditionindex].ID);
                }
                else
                {
                    MetConditions tmp = new MetConditions { upgradeID = upgrade.ID, CID = new List<int> { DataManager.CoreData.Upgrades[coreindex].Conditions[conditionindex].ID } };
                    DataManager.player.Conditions.Add(tmp);
                    EventManager.DB_addCon(upgrade.ID, DataManager.CoreData.Upgrades[coreindex].Conditions[conditionindex].ID);

                }
                // unlockClause is true at this point, so this shows the target upgrade.
                EventManager.ui_ShowUpgrade(unlockClause, tmpUstatus.ID);
            }
            // The event fires whenever the test passed, even if the target was absent or hidden.
            if (c.UsesEvent)
            {
                EventManager.gp_OnConditionMet(c.ConditionEvent, c.ConditionEventValue);
            }
        }

    }
    /// <summary>
    /// Marks a global condition in CoreData.Conditions as met when its threshold passes; the result
    /// is logged either way.
    /// </summary>
    void parseConditionDragonGTE(ConditionDefinition c)
    {
        DragonDefinition _d = DataManager.player.ReturnOwnedDragon(c.DType);
        bool unlockClause = isGTEUnlock(c,_d);
        if (unlockClause)
        {

            ConditionDefinition _us = new ConditionDefinition();
            // The loop and the FindIndex both find the entry by c's ID, so coreindex is the index
            // of that entry.
            for (int i = 0; i < DataManager.CoreData.Conditions.Count; i++)
            {
                if (DataManager.CoreData.Conditions[i].ID == c.ID)
                {
                    _us = DataManager.CoreData.Conditions[i];
                    break;
                }
            }
            int coreindex = DataManager.CoreData.Conditions.FindIndex(x => x.ID == _us.ID);
            DataManager.CoreData.Conditions[coreindex].ConditionMet = true;
            if (c.UsesEvent)
            {
                EventManager.gp_OnConditionMet(c.ConditionEvent, c.ConditionEventValue);
            }
          
        }
        Debug.Log(c.ID + " Condition MET ------>" + unlockClause);
    }

    /// <summary>
    /// True/false counterpart of the story method. The dragon is fetched before the test, so it is
    /// looked up even when the test fails.
    /// </summary>
    void parseConditionStoryBool(ConditionDefinition c)
    {
        bool unlockClause = isBoolUnlock(c);
        DragonDefinition _d = DataManager.player.ReturnOwnedDragon(c.DType);
        if (unlockClause)
        {
            StoryDefinition _us = new StoryDefinition();
            for (int i = 0; i < StoryManager.AllStories.StoryList.Count; i++)
            {
                if (StoryManager.AllStories.StoryList[i].ID == c.TargetItemID)
                {
                    _us = StoryManager.AllStories.StoryList[i];
                    break;
                }
            }
            int storyindex = StoryManager.AllStories.StoryList.FindIndex(x => x.ID == _us.ID);
            int coreindex = StoryManager.AllStories.StoryList[storyindex].Conditions.FindIndex(x => x.ID == c.ID);
            StoryManager.AllStories.StoryList[storyindex].Conditions[coreindex].ConditionMet = true;
            StoryManager.AllStories.StoryList[storyindex].Locked = false;
            StoryManager.AddNewStory(_us, _d.ID);
            if (c.UsesEvent)
            {
                EventManager.gp_OnConditionMet(c.ConditionEvent, c.ConditionEventValue);
            }
        }
    }
    /// <summary>
    /// True/false counterpart of the achievement method, fetching the dragon before the test in the
    /// same way.
    /// </summary>
    void parseConditionAchievementBool(ConditionDefinition c)
    {
        bool unlockClause = isBoolUnlock(c);
        DragonDefinition _d = DataManager.player.ReturnOwnedDragon(c.DType);
        if (unlockClause)
        {
            AchievementDefinition _us = new AchievementDefinition();
            for (int i = 0; i < AchievementManager.AllAchievements.AchievementList.Count; i++)
            {
                if (AchievementManager.AllAchievements.AchievementList[i].ID == c.TargetItemID)
                {
                    _us = AchievementManager.AllAchievements.AchievementList[i];
                    break;
                }
            }
            int achievementindex = AchievementManager.AllAchievements.AchievementList.FindIndex(x => x.ID == _us.ID);
            int coreindex = AchievementManager.AllAchievements.AchievementList[achievementindex].Conditions.FindIndex(x => x.ID == c.ID);
            AchievementManager.AllAchievements.AchievementList[achievementindex].Conditions[coreindex].ConditionMet = true;
            AchievementManager.AllAchievements.AchievementList[achievementindex].Locked = false;
            AchievementManager.SaveAchievements();
            if (c.UsesEvent)
            {
                EventManager.gp_OnConditionMet(c.ConditionEvent,c.ConditionEventValue);
            }
        }
    }
    /// <summary>
    /// Only AllUpgradesPurchased is evaluated; any other name returns false.
    /// </summary>
    bool isBoolUnlock(ConditionDefinition c)
    {
        bool result = false;
        switch (c.Name)
        {

            case (ConditionName.AllUpgradesPurchased):
                /* Count the # of upgrades owned by this dragon */
                int tmpOwnedU = DataManager.player.ReturnOwnedUpgrades(c.DType).Count;

                /* Count the # of Upgrades that Match this dragon's type */
                int tmpDefinedU = 0;
                // Example: five core upgrades of the type with five owned passes, and four owned
                // fails. The test is equality, so owning more than the defined count also fails.
                for (int i = 0; i < DataManager.CoreData.Upgrades.Count; i++)
                {
                    if (DataManager.CoreData.Upgrades[i].DType == c.DType)
                    {
                        tmpDefinedU++;
                    }
                }

                /* If Both match, success  */ 
                if (tmpOwnedU == tmpDefinedU)
                    result = true;
               
                return result;

            default:
                return result;
        }
    }
    /// <summary>
    /// Unlike the threshold version, the met flag is set on the condition inside the target
    /// upgrade's list. The target is set to New with no UI, save record or player condition
    /// updates.
    /// </summary>
    void parseConditionUpgradeBool(ConditionDefinition c)
    {
        bool unlockClause = isBoolUnlock(c);
        if (unlockClause)
        {
            UpgradeDefinition _us = new UpgradeDefinition();
            for (int i = 0; i < DataManager.CoreData.Upgrades.Count; i++)
            {
                if (DataManager.CoreData.Upgrades[i].ID == c.TargetItemID)
                {
                    _us = DataManager.CoreData.Upgrades[i];
                    break;
                }
            }
            int coreindex = DataManager.CoreData.Upgrades.FindIndex(x => x.ID == _us.ID);
            int conditionindex = DataManager.CoreData.Upgrades[coreindex].Conditions.FindIndex(x => x.ID == c.ID);
            DataManager.CoreData.Upgrades[coreindex].Conditions[conditionindex].ConditionMet = true;

            DataManager.CoreData.Upgrades[coreindex].UStatus = UpgradeStatus.New;
            if (c.UsesEvent)
            {
                EventManager.gp_OnConditionMet(c.ConditionEvent, c.ConditionEventValue);
            }
        }
    }
    /// <summary>
    /// Same flow as parseConditionDragonGTE, but with the true/false test and no log line.
    /// </summary>
    void parseConditionDragonBool(ConditionDefinition c)
    {
        bool unlockClause = isBoolUnlock(c);
        if (unlockClause)
        {

            ConditionDefinition _us = new ConditionDefinition();
            for (int i = 0; i < DataManager.CoreData.Conditions.Count; i++)
            {
                if (DataManager.CoreData.Conditions[i].ID == c.ID)
                {
                    _us = DataManager.CoreData.Conditions[i];
                    break;
                }
            }
            int coreindex = DataManager.CoreData.Conditions.FindIndex(x => x.ID == _us.ID);
            DataManager.CoreData.Conditions[coreindex].ConditionMet = true;
            if (c.UsesEvent)
            {
                EventManager.gp_OnConditionMet(c.ConditionEvent, c.ConditionEventValue);
            }
        }
    }
}
