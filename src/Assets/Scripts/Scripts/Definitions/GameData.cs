/*
 * Declares the serializable records for game content and per-dragon state, which JsonFx reads and
 * writes under the short keys in each JsonName attribute. GameData bundles upgrade, gem and
 * condition lists, DragonData wraps a dragon list, and GemDefinition nests its own upgrades.
 * DragonDefinition and OldDragonDefinition share keys d1 to d30 and differ only in LastActive,
 * which is a tick count in one and a string in the other. The converting constructor turns the
 * older shape into the newer one. CoreDragonDefinition keeps the same data flattened into ints and
 * floats.
 */
using JsonFx.Json;
using System;
using System.Collections.Generic;



namespace Dragons.Definitions{

	/// <summary>
	/// Version is a public field while the lists are properties; the JsonName attributes map both
	/// kinds of member to their gd keys.
	/// </summary>
	[Serializable]
	public class GameData
	{
        [JsonName("gd1")]
        public float Version;

        [JsonName("gd2")]
		public List<UpgradeDefinition> Upgrades { get; set; }

        [JsonName("gd3")]
        public List<GemDefinition> Gems { get; set; }

        [JsonName("gd4")]
        public List<ConditionDefinition> Conditions { get; set; }
	}

    [Serializable]
    public class DragonData
    {
        [JsonName("dd1")]
        public float Version { get; set; }

        /// <summary>
        /// Dragons has no JsonName, so it is written and read under its own property name rather
        /// than a short key.
        /// </summary>
        public List<DragonDefinition> Dragons { get; set; }
    }

    [Serializable]
    public class DragonDefinition
    {
        /// <summary>
        /// A new dragon starts in the Locked phase; every other property keeps its default of zero,
        /// false or null until set.
        /// </summary>
        public DragonDefinition()
        {
            Phase = Definitions.DragonPhase.Locked;
        }

        /// <summary>
        /// Copies every field of the older record one for one; only LastActive changes type, from
        /// string to a tick count. Tint is a list, so the new record refers to the same list object
        /// as the old one rather than to a copy.
        /// </summary>
        public DragonDefinition(OldDragonDefinition d)
        {
            ID = d.ID;
            MaxKeys = d.MaxKeys;
            KeysProduced = d.KeysProduced;
            GemID = d.GemID;
            PowerMeterMax = d.PowerMeterMax;
            PowerMeterClicks = d.PowerMeterClicks;
            CrackClickCount = d.CrackClickCount;
            Name = d.Name;
            LavaClickRate = d.LavaClickRate;
            LavaGravity = d.LavaGravity;
            GPS = d.GPS;
            GPO = d.GPO;
            KeyCost = d.KeyCost;
            TotalGemsOwned = d.TotalGemsOwned;
            LifetimeGemsOwned = d.LifetimeGemsOwned;
            RealCost = d.RealCost;
            PowerMeterMultiplier = d.PowerMeterMultiplier;
            Purchased = d.Purchased;
            PurchaseOnly = d.PurchaseOnly;
            RunKeyChance = d.RunKeyChance;
            Phase = d.Phase;
            DType = d.DType;
            MeterStatus = d.MeterStatus;
            LavaMultiplier = d.LavaMultiplier;
            Tint = d.Tint;
            CurrentGPO = d.CurrentGPO;
            CurrentClick = d.CurrentClick;

            // LastActive is first read as a tick count: a digit string such as "1000" becomes 1000
            // directly.
            long lastActive = 0;
            bool parsed = long.TryParse(d.LastActive, out lastActive);
            // When the string is not a whole number, it is read as date-time text in the current
            // culture and its Ticks are stored.
            if (!parsed)
            {
                DateTime dt = DateTime.UtcNow;
                // If this parse also fails, or the string is null, TryParse sets dt to
                // DateTime.MinValue and replaces the UtcNow start value, so LastActive ends up as
                // 0.
                parsed = DateTime.TryParse(d.LastActive, out dt);
                lastActive = dt.Ticks;
            }
            LastActive = lastActive;
           LifeTimeClicks = d.LifeTimeClicks;
           description = d.description;
        }


        /// <summary>
        /// Keys d1 to d30 match those of OldDragonDefinition, so the same saved JSON maps onto
        /// either class except for the type of d28.
        /// </summary>
        [JsonName("d1")] 
        public int ID { get; set; }

        [JsonName("d2")] 
        public int MaxKeys { get; set; }

        [JsonName("d3")] 
        public int KeysProduced { get; set; }

        [JsonName("d4")] 
        public int GemID { get; set; }

        [JsonName("d5")] 
        public float PowerMeterMax { get; set; }

        [JsonName("d6")]
        public float PowerMeterClicks { get; set; }

        [JsonName("d7")] 
        public int CrackClickCount { get; set; }
        
        [JsonName("d8")] 
        public string Name { get; set; } 

        [JsonName("d9")] 
        public float LavaClickRate { get; set; }

        [JsonName("d10")] 
        public float LavaGravity { get; set; }

        [JsonName("d11")] 
        public float GPS { get; set; }

        [JsonName("d12")] 
        public float GPO { get; set; }

        [JsonName("d13")] 
        public float KeyCost { get; set; }

        [JsonName("d14")]
        public float TotalGemsOwned { get; set; }

        [JsonName("d15")] 
        public float LifetimeGemsOwned { get; set; }

        [JsonName("d16")] 
        public float RealCost { get; set; }

        [JsonName("d17")] 
        public float PowerMeterMultiplier { get; set; }

        [JsonName("d18")] 
        public bool Purchased { get; set; }

        [JsonName("d19")] 
        public bool PurchaseOnly { get; set; }

        [JsonName("d20")] 
        public bool RunKeyChance { get; set; }

        /// <summary>
        /// Phase, DType, MeterStatus and LavaMultiplier hold enum values, which
        /// CoreDragonDefinition keeps as plain ints.
        /// </summary>
        [JsonName("d21")]
        public DragonPhase Phase{get;set;}

        [JsonName("d22")] 
        public DragonType DType { get; set; }

        [JsonName("d23")]
        public PowerMeterStatus MeterStatus { get; set; }
        [JsonName("d24")]
        public LavaStatus LavaMultiplier { get; set; }
        /// <summary>
        /// Tint is a list of floats; CoreDragonDefinition holds the same data as three separate
        /// floats, TintR, TintG and TintB.
        /// </summary>
        [JsonName("d25")] 
        public List<float> Tint{get;set;}
       
        
        [JsonName("d26")] 
        public int CurrentGPO { get; set; }

        [JsonName("d27")] 
        public int CurrentClick { get; set; }

        /// <summary>
        /// Holds DateTime ticks; the converting constructor fills it from the older string form.
        /// </summary>
        [JsonName("d28")] 
        public long LastActive { get; set; }

        [JsonName("d29")] 
        public int LifeTimeClicks { get; set; }

        [JsonName("d30")] 
        public string description { get; set; }
    }


    /// <summary>
    /// Mirrors DragonDefinition key for key. Only LastActive differs: it is held as a string, which
    /// DragonDefinition's converting constructor parses into ticks.
    /// </summary>
    [Serializable]
    public class OldDragonDefinition
    {
        public OldDragonDefinition()
        {
            Phase = Definitions.DragonPhase.Locked;
        }

        [JsonName("d1")]
        public int ID { get; set; }

        [JsonName("d2")]
        public int MaxKeys { get; set; }

        [JsonName("d3")]
        public int KeysProduced { get; set; }

        [JsonName("d4")]
        public int GemID { get; set; }

        [JsonName("d5")]
        public float PowerMeterMax { get; set; }

        [JsonName("d6")]
        public float PowerMeterClicks { get; set; }

        [JsonName("d7")]
        public int CrackClickCount { get; set; }

        [JsonName("d8")]
        public string Name { get; set; }

        [JsonName("d9")]
        public float LavaClickRate { get; set; }

        [JsonName("d10")]
        public float LavaGravity { get; set; }

        [JsonName("d11")]
        public float GPS { get; set; }

        [JsonName("d12")]
        public float GPO { get; set; }

        [JsonName("d13")]
        public float KeyCost { get; set; }

        [JsonName("d14")]
        public float TotalGemsOwned { get; set; }

        [JsonName("d15")]
        public float LifetimeGemsOwned { get; set; }

        [JsonName("d16")]
        public float RealCost { get; set; }

        [JsonName("d17")]
        public float PowerMeterMultiplier { get; set; }

        [JsonName("d18")]
        public bool Purchased { get; set; }

        [JsonName("d19")]
        public bool PurchaseOnly { get; set; }

        [JsonName("d20")]
        public bool RunKeyChance { get; set; }

        [JsonName("d21")]
        public DragonPhase Phase { get; set; }

        [JsonName("d22")]
        public DragonType DType { get; set; }

        [JsonName("d23")]
        public PowerMeterStatus MeterStatus { get; set; }

        [JsonName("d24")]
        public LavaStatus LavaMultiplier { get; set; }

        [JsonName("d25")]
        public List<float> Tint { get; set; }

        [JsonName("d26")]
        public int CurrentGPO { get; set; }

        [JsonName("d27")]
        public int CurrentClick { get; set; }

        /// <summary>
        /// May hold either a digit string of ticks or date-time text; DragonDefinition's
        /// constructor accepts both forms.
        /// </summary>
        [JsonName("d28")]
        public string LastActive { get; set; }

        [JsonName("d29")]
        public int LifeTimeClicks { get; set; }

        [JsonName("d30")]
        public string description { get; set; }
    }

    /// <summary>
    /// Flattened form of a dragon record under cd keys: enum-like properties are ints, the tint is
    /// three floats and LastActive is a DateTime.
    /// </summary>
    [Serializable]
    public class CoreDragonDefinition
    {

        [JsonName("cd1")]
        public int ID { get; set; }

        [JsonName("cd2")]
        public int MaxKeys { get; set; }

        [JsonName("cd3")]
        public int KeysProduced { get; set; }

        [JsonName("cd4")]
        public int GemID { get; set; }

        [JsonName("cd5")]
        public float PowerMeterMax { get; set; }

        [JsonName("cd6")]
        public float PowerMeterClicks { get; set; }

        [JsonName("cd7")]
        public int CrackClickCount { get; set; }

        [JsonName("cd8")]
        public string Name { get; set; }

        [JsonName("cd9")]
        public float LavaClickRate { get; set; }

        [JsonName("cd10")]
        public float LavaGravity { get; set; }

        [JsonName("cd11")]
        public float GPS { get; set; }

        [JsonName("cd12")]
        public float GPO { get; set; }

        [JsonName("cd13")]
        public float KeyCost { get; set; }

        [JsonName("cd14")]
        public float TotalGemsOwned { get; set; }

        [JsonName("cd15")]
        public float LifetimeGemsOwned { get; set; }

        [JsonName("cd16")]
        public float RealCost { get; set; }

        [JsonName("cd17")]
        public float PowerMeterMultiplier { get; set; }

        [JsonName("cd18")]
        public bool Purchased { get; set; }

        [JsonName("cd19")]
        public bool PurchaseOnly { get; set; }

        [JsonName("cd20")]
        public bool RunKeyChance { get; set; }

        [JsonName("cd21")]
        public int Phase { get; set; }

        [JsonName("cd22")]
        public int DType { get; set; }

        [JsonName("cd23")]
        public int MeterStatus { get; set; }

        [JsonName("cd24")]
        public int LavaMultiplier { get; set; }

        [JsonName("cd25a")]
        public float TintR { get; set; }
        [JsonName("cd25b")]
        public float TintG { get; set; }
        [JsonName("cd25c")]
        public float TintB { get; set; }

        [JsonName("d26")]
        public int CurrentGPO { get; set; }

        [JsonName("cd27")]
        public int CurrentClick { get; set; }

        [JsonName("cd28")]
        public DateTime LastActive { get; set; }

        [JsonName("cd29")]
        public int LifeTimeClicks { get; set; }

        [JsonName("cd30")]
        public string description { get; set; }
	}

    /// <summary>
    /// Holds three floats named for lava bounds and position. Unlike the other classes here, it has
    /// no Serializable or JsonName attributes.
    /// </summary>
    public class Various
    {
        public float LavaTopBounds { get; set; }

        public float LavaBottomBounds { get; set; }

        public float LavaCurrentPosition { get; set; }
    }


    /// <summary>
    /// Describes one gem: its click rate, the dragon type it belongs to, an avatar string and a
    /// nested list of upgrade definitions under g5.
    /// </summary>
    [Serializable]
    public class GemDefinition
    {
        public GemDefinition()
        {
        }

        [JsonName("g1")]
        public int ID { get; set; }

        [JsonName("g2")]
        public float ClickRate { get; set; }

        [JsonName("g3")]
        public DragonType DType { get; set; }

        [JsonName("g4")]
        public string Avatar { get; set; }

        [JsonName("g5")]
        public List<UpgradeDefinition> Upgrades { get; set; }
    }
}
