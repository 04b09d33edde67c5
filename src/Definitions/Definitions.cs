/*
 * Defines the serializable data records for the game: saved upgrade state, full upgrade
 * definitions, achievements, stories, the conditions they share, and small records for install,
 * options and versions. The JsonName attributes give JsonFx short stored keys such as "s1", "u1"
 * and "c1", while classes without them fall back to the serializer's default naming. UpgradeSaves
 * repeats a subset of UpgradeDefinition's values: ID, quantity owned, GPS, GPO, current cost,
 * status, type and CurrentSPC. The only logic is UpgradeDefinition.Locked, which is worked out
 * from UStatus on every read.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

namespace Dragons.Definitions
{
    /// <summary>
    /// Used for current game status
    /// </summary>
    [Serializable]
    public class UpgradeSaves
    {
        /// <summary>
        /// The public parameterless constructor lets a deserializer create an empty instance and
        /// then fill its properties one by one.
        /// </summary>
        public UpgradeSaves() { }
        /// <summary>
        /// The short key string, not the property name, is what gets written. Renaming the property
        /// keeps old data readable, but changing the key stops existing saves from filling it.
        /// </summary>
        [JsonName("s1")]
        public int ID { get; set; }
        [JsonName("s2")]
        public int QuantityOwned { get; set; }
        [JsonName("s3")]
        public float GPS { get; set; } // gems per second
        [JsonName("s4")]
        public float GPO { get; set; } // gems per click
        [JsonName("s5")]
        public float CurrentCost { get; set; }
        [JsonName("s6")]
        public UpgradeStatus UStatus { get; set; }
        [JsonName("s7")]
        public DragonType DType { get; set; } // used for $ calculations
        /// <summary>
        /// Stored under "s8"; it pairs with UpgradeDefinition.CurrentSPC, which is stored under
        /// "u30".
        /// </summary>
        [JsonName("s8")]
        public int CurrentSPC { get; set; }
    }

    /// <summary>
    /// use for initializing an upgrade
    /// </summary>
    [Serializable]
    public class UpgradeDefinition
    {
        public UpgradeDefinition() { }
        /// <summary>
        /// Keys run from "u1" to "u30" with no gaps. A new property needs a key that is not already
        /// taken, or two values would collide in the stored JSON.
        /// </summary>
        [JsonName("u1")]
        public int ID { get; set; }
        [JsonName("u2")]
        public int QuantityOwned { get; set; }
        [JsonName("u3")]
        public int QuantityMax { get; set; }
        [JsonName("u4")]
        public int AffectUpgradeID { get; set; }
        [JsonName("u5")]
        public int dorder { get; set; }
        [JsonName("u6")]
        public string Icon { get; set; }
        [JsonName("u7")]
        public string Name { get; set; }
        [JsonName("u8")]
        public string Description { get; set; }
        [JsonName("u9")]
        public string UpgradeEvent { get; set; }
        [JsonName("u10")]
        public string UpgradeEventValue { get; set; }
        [JsonName("u11")]
        public float GPS { get; set; } // gems per second
        [JsonName("u12")]
        public float GPO { get; set; } // gems per click
        [JsonName("u13")]
        public float SpecialUpgradeAmount { get; set; }
        [JsonName("u14")]
        public float BaseCost { get; set; }
        [JsonName("u15")]
        public float CurrentCost { get; set; }
        [JsonName("u16")]
        public float ExpRamp { get; set; }
        [JsonName("u17")]
        public float RealCost { get; set; } // in cold hard cash
        [JsonName("u18")]
        public float LifetimeGems { get; set; }
        [JsonName("u19")]
        public bool Purchased { get; set; }
        [JsonName("u20")]
        public bool UseMultiplier { get; set; }
        [JsonName("u21")]
        public bool PurchaseOnly { get; set; } // if real money only
        [JsonName("u22")]
        public bool UseCondtion { get; set; } // does this upgrade use a condition to be displayed
        [JsonName("u23")]
        public bool TrackGemTotal { get; set; }
        [JsonName("u24")]
        public bool UseEvent { get; set; }
        [JsonName("u25")]
        public UpgradeType UType { get; set; }
        [JsonName("u26")]
        public UpgradeStatus UStatus { get; set; }
        [JsonName("u27")]
        public DragonType DType { get; set; }

        [JsonName("u28")]
        public DragonPhase DPhase { get; set; }
        /// <summary>
        /// Holds the same ConditionDefinition type used by achievements and stories, so these
        /// conditions are stored with the "c" keys.
        /// </summary>
        [JsonName("u29")]
        public List<ConditionDefinition> Conditions { get; set; }
        [JsonName("u30")]
        public int CurrentSPC { get; set; }

        /// <summary>
        /// Has no setter or JsonName, so it is never a stored value. It is true only for Hidden,
        /// Unavailable and ConditionOnly; every other UpgradeStatus, for example Purchased-type
        /// states, reads as unlocked.
        /// </summary>
        public bool Locked
        {
            get
            {
                return (UStatus == UpgradeStatus.Hidden || UStatus == UpgradeStatus.Unavailable
                    || UStatus == UpgradeStatus.ConditionOnly);
            }
        }
    }

	/// <summary>
	/// A wrapper around a list of full achievement definitions; AchievementsRecieved keeps only a
	/// list of strings.
	/// </summary>
	[Serializable]
	public class Achievements
	{
		public Achievements() {}
		
		/// <summary>
		/// Has no JsonName, so it is stored under its property name, unlike the upgrade and
		/// condition records.
		/// </summary>
		public List<AchievementDefinition> AchievementList {get;set;}
	}

	[Serializable]
	public class AchievementsRecieved
	{
		public AchievementsRecieved() {}
		public List<string> AchievementList {get;set;}
	}

    [Serializable]
    public class AchievementDefinition
    {
        public AchievementDefinition() { }
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        public string AchievementEvent { get; set; }
        public string AchievementEventValue { get; set; }
        public string AchievementURL { get; set; }
        /// <summary>
        /// Unlike UpgradeDefinition.Locked, this is a plain stored flag and is not worked out from
        /// any status.
        /// </summary>
        public bool Locked { get; set; }                    //is this achievement unlocked
        public bool UseCondition { get; set; }              //this achievement use conditions to be completed
        public bool UseAchievementEvent { get; set; }       //this achievement uses event to be unlocked
        public bool Recieved { get; set; }                  //has this achievement been reached
        public List<ConditionDefinition> Conditions { get; set; }
    }

    [Serializable]
    public class Stories
    {
        public Stories() { }

        public List<StoryDefinition> StoryList { get; set; }
    }

    [Serializable]
    public class StoriesRecieved
    {
        public StoriesRecieved() { }
        public List<string> StoryList { get; set; }
    }

    [Serializable]
    public class StoryDefinition
    {
        public StoryDefinition() { }
        public int ID { get; set; }
        /// <summary>
        /// DragonID and DType both tie a story to a dragon, one by number and one by enum.
        /// </summary>
        public int DragonID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string StoryEvent { get; set; }
        public string StoryEventValue { get; set; }
        public bool Locked { get; set; }
        public bool UseCondition { get; set; }
        public bool Displayed { get; set; }
        public bool UseStoryEvent { get; set; }
        public bool InitialStory { get; set; }
        public List<ConditionDefinition> Conditions { get; set; }
        public DragonType DType { get; set; }
    }

    [Serializable]
    public class ConditionDefinition
    {
        public ConditionDefinition() { }
        /// <summary>
        /// The "c" keys follow the same rule as the upgrade keys: changing a key string orphans
        /// values in data that was already stored.
        /// </summary>
        [JsonName("c1")]
        public int ID { get; set; }
        [JsonName("c2")]
        public int TargetItemID { get; set; } // ID of item with condition on it
        [JsonName("c3")]
        public float ConditionAmount { get; set; } // adjustable, represents number for all conditions
        [JsonName("c4")]
        public bool ConditionBool { get; set; } // adjustable, represents boolean condition
        [JsonName("c5")]
        public bool ConditionMet { get; set; } // has condition been met
        [JsonName("c6")]
        public bool UsesEvent { get; set; }
        [JsonName("c7")]
        public string ConditionEvent { get; set; }
        [JsonName("c8")]
        public string ConditionEventValue { get; set; }
        [JsonName("c9")]
        public ConditionType CType { get; set; }
        [JsonName("c10")]
        public ConditionName Name { get; set; }
        /// <summary>
        /// Named EffectedType in code; the stored key is "c11".
        /// </summary>
        [JsonName("c11")]
        public ConditionEffectType EffectedType { get; set; }
        [JsonName("c12")]
        public DragonType DType { get; set; }
    }


    [Serializable]
    public class FreshInstallData
    {
        /// <summary>
        /// Uses public fields rather than properties, so binary or JSON serializers that read
        /// fields pick these up directly.
        /// </summary>
        public bool Installed;
		public DateTime InstallDate;
    }

    /// <summary>
    /// Holds player preferences together with ad, founder, share-code and leaderboard state, all as
    /// public fields.
    /// </summary>
    [Serializable]
    public class OptionDefinition
    {
        public bool SoundEnabled;
        public bool MusicEnabled;
        public bool ShowIntro;
        public bool EnableHiRes;
        public bool ShowAds;
        public int AdsViewed;
        public bool KeyReward;
        public DateTime DateLastViewed;
        public bool isFounder;
        /// <summary>
        /// Kept as a raw string next to isFounder; nothing in this type checks or parses it.
        /// </summary>
        public string founderReceiptData;
        public string MyShareCode;
        public int MyShareID;
        public int MyShareCount;
        public bool RedeemedFriendCode;
        public float MyHighScore;
        public bool InviteNagged;
        public bool ShownNewLeaderboard;
        public bool NotificationsEnabled;
    }

    [Serializable]
    public class UpdateDefinition
    {
        /// <summary>
        /// Two separate version numbers stored as floats, one for core data and one for dragon
        /// data.
        /// </summary>
        public float CoreVersion;
        public float DragonVersion;
    }
}
