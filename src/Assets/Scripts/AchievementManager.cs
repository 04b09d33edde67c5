/*
 * Holds the achievement list and its saved status. SaveAchievements writes "0" for each locked and
 * "1" for each unlocked achievement, in list order, to AchievementStatus.data under the persistent
 * data path.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Dragons.Definitions;

public static class AchievementManager {

    public static Achievements AllAchievements = new Achievements() { AchievementList = new List<AchievementDefinition>() };

    public static AchievementsRecieved achievementdata = new AchievementsRecieved();

    public static void SaveAchievements()
    {
        achievementdata.AchievementList = AllAchievements.AchievementList.Select(x => x.Locked ? "0" : "1").ToList();
        EasySerializer.SerializeObjectToFile(achievementdata, Application.persistentDataPath + "/AchievementStatus.data");
    }
}
