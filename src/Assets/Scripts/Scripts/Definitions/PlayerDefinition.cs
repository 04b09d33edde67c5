/*
 * Holds the saved player profile and converts the older profile shape into it. PlayerDefinition
 * and OldPlayerDefinition share keys p1 to p18. The older class stores both timestamps as strings
 * and owns OldDragonDefinition entries, while the newer one stores ticks and DragonDefinition
 * entries. The converting constructor copies scalars and lists, rebuilds each dragon through
 * DragonDefinition's own converting constructor, and parses the two timestamps.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

namespace Dragons.Definitions
{
    [Serializable]
    public class PlayerDefinition
    {
        /// <summary>
        /// Leaves every list null and every number zero until set.
        /// </summary>
        public PlayerDefinition()
        {
        }

        /// <summary>
        /// The upgrade, gem and condition lists are assigned by reference, so the new profile
        /// shares those list objects with the old one; only the dragon list is rebuilt.
        /// </summary>
        public PlayerDefinition(OldPlayerDefinition p)
        {
            CurrentDragon = p.CurrentDragon;
            TotalUpgrades = p.TotalUpgrades;
            PowerBarClicks = p.PowerBarClicks;
            PowerBarClicksTotal = p.PowerBarClicksTotal;
            SpecialDropEmission = p.SpecialDropEmission;
            TotalKeys = p.TotalKeys;
            TotalKeysPurchased = p.TotalKeysPurchased;
            PowerBarFillMultiplier = p.PowerBarFillMultiplier;
            PowerBarCoolDownTime = p.PowerBarCoolDownTime;

            DragonsOwned = new List<DragonDefinition>();
            // Old dragons are converted in order, so indexes in DragonsOwned match the old list.
            // p.DragonsOwned must not be null, since foreach over a null list throws.
            foreach(OldDragonDefinition d in p.DragonsOwned)
            {
                UnityEngine.Debug.Log("Dragon Added to OWNED:" + d.DType);
                DragonsOwned.Add(new DragonDefinition(d));
            }
            UpgradesNormal = p.UpgradesNormal;
            UpgradesSpecial = p.UpgradesSpecial;
            UpgradesClick = p.UpgradesClick;
            UpgradesGPO = p.UpgradesGPO;
            Gems = p.Gems;

            // Unlike the dragon conversion, a failed parse here falls back to the current UTC time
            // rather than zero; for example, a null TimeLastPlayed stores DateTime.UtcNow.Ticks.
            DateTime playedTime = DateTime.UtcNow;
            bool parsedLastPlayed = DateTime.TryParse(p.TimeLastPlayed, out playedTime);

            DateTime startTime = DateTime.UtcNow;
            bool parsedStart = DateTime.TryParse(p.TimeStarted, out startTime);
            
            // TryParse overwrites the initial UtcNow values either way, so the fallback comes only
            // from these conditional expressions.
            TimeLastPlayed = parsedLastPlayed ? playedTime.Ticks : DateTime.UtcNow.Ticks;
            TimeStarted = parsedStart ? startTime.Ticks : DateTime.UtcNow.Ticks;
            
            Conditions = p.Conditions;
            
        }

        [JsonName("p1")]
        public int CurrentDragon { get; set; }

        [JsonName("p2")]
        public int TotalUpgrades { get; set; }

        [JsonName("p3")]
        public float PowerBarClicks { get; set; }

        [JsonName("p4")]
        public float PowerBarClicksTotal { get; set; }

        [JsonName("p5")]
        public float SpecialDropEmission { get; set; }

        [JsonName("p6")]
        public float TotalKeys { get; set; }

        [JsonName("p7")]
        public float TotalKeysPurchased { get; set; }

        [JsonName("p8")]
        public float PowerBarFillMultiplier { get; set; }

        [JsonName("p9")]
        public float PowerBarCoolDownTime { get; set; }

        [JsonName("p10")]
        public List<DragonDefinition> DragonsOwned { get; set; }

        [JsonName("p11")]
        public List<UpgradeSaves> UpgradesNormal { get; set; }

        [JsonName("p12")]
        public List<UpgradeSaves> UpgradesSpecial { get; set; }

        [JsonName("p13")]
        public List<UpgradeSaves> UpgradesClick { get; set; }

        [JsonName("p14")]
        public List<UpgradeSaves> UpgradesGPO { get; set; }

        [JsonName("p15")]
        public List<GemDefinition> Gems { get; set; }

        [JsonName("p16")] 
        public long TimeLastPlayed { get; set; }

        [JsonName("p17")]
        public long TimeStarted { get; set; }

        [JsonName("p18")]
        public List<MetConditions> Conditions { get; set; }


        /// <summary>
        /// Labels the stored ticks as UTC whatever kind the parsed DateTime had, so a local time
        /// read from an older save is marked UTC without being shifted.
        /// </summary>
        public DateTime GetTimeStarted { get { return new DateTime(TimeStarted, DateTimeKind.Utc); } }
    }

    [Serializable]
    public class OldPlayerDefinition
    {
        [JsonName("p1")]
        public int CurrentDragon { get; set; }

        [JsonName("p2")]
        public int TotalUpgrades { get; set; }

        [JsonName("p3")]
        public float PowerBarClicks { get; set; }

        [JsonName("p4")]
        public float PowerBarClicksTotal { get; set; }

        [JsonName("p5")]
        public float SpecialDropEmission { get; set; }

        [JsonName("p6")]
        public float TotalKeys { get; set; }

        [JsonName("p7")]
        public float TotalKeysPurchased { get; set; }

        [JsonName("p8")]
        public float PowerBarFillMultiplier { get; set; }

        [JsonName("p9")]
        public float PowerBarCoolDownTime { get; set; }

        [JsonName("p10")]
        public List<OldDragonDefinition> DragonsOwned { get; set; }

        [JsonName("p11")]
        public List<UpgradeSaves> UpgradesNormal { get; set; }

        [JsonName("p12")]
        public List<UpgradeSaves> UpgradesSpecial { get; set; }

        [JsonName("p13")]
        public List<UpgradeSaves> UpgradesClick { get; set; }

        [JsonName("p14")]
        public List<UpgradeSaves> UpgradesGPO { get; set; }

        [JsonName("p15")]
        public List<GemDefinition> Gems { get; set; }

        /// <summary>
        /// Held as plain strings, which the converting constructor parses into ticks.
        /// </summary>
        [JsonName("p16")]
        public string TimeLastPlayed { get; set; }

        [JsonName("p17")]
        public string TimeStarted { get; set; }

        [JsonName("p18")]
        public List<MetConditions> Conditions { get; set; }
    }

    /// <summary>
    /// Flat form of a met condition, with one condition ID per record instead of a list.
    /// </summary>
    [Serializable]
    public class CoreMetConditions
    {
        [JsonName("cm0")]
        public int ID;

        [JsonName("cm1")]
        public int upgradeID;

        [JsonName("cm2")]
        public int CID;
    }

    /// <summary>
    /// Ties one upgrade ID to the list of condition IDs met for it.
    /// </summary>
    [Serializable]
    public class MetConditions
    {
        [JsonName("m1")]
        public int upgradeID;

        [JsonName("m2")]
        public List<int> CID;
    }
}
