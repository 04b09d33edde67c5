/*
 * Holds one player's progress as a plain serializable record. JsonFx writes and reads each
 * property under the short key in its JsonName attribute, so renaming a property leaves saved JSON
 * readable, while changing a key does not.
 */
using System;
using JsonFx.Json;

namespace Dragons.Definitions
{
    [Serializable]
    public class CorePlayerDefinition
    {
        [JsonName("cp0")]
        public int ID { get; set; }

        [JsonName("cp1")]
        public int CurrentDragon { get; set; }

        [JsonName("cp2")]
        public int TotalUpgrades { get; set; }

        [JsonName("cp3")]
        public float PowerBarClicks{ get; set; }

        [JsonName("cp4")]
        public float PowerBarClicksTotal { get; set; }

        [JsonName("cp5")]
        public float SpecialDropEmission { get; set; }

        [JsonName("cp6")]
        public float TotalKeys { get; set; }

        [JsonName("cp7")]
        public float TotalKeysPurchased { get; set; }

        [JsonName("cp8")]
        public float PowerBarFillMultiplier { get; set; }

        [JsonName("cp9")]
        public float PowerBarCoolDownTime { get; set; }

        /// <summary>
        /// Timestamps are DateTime values here, whereas PlayerDefinition keeps its p16 and p17
        /// values as long ticks.
        /// </summary>
        [JsonName("cp16")] 
        public DateTime TimeLastPlayed { get; set; }

        [JsonName("cp17")]
        public DateTime TimeStarted { get; set; }

    }


}
