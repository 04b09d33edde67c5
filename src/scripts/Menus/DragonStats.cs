/*
 * Fills a stats panel for the current dragon: name, type, gems per second, lifetime clicks, time
 * since the player started, time in the current session, and lore text. The panel is rebuilt on
 * Start, on every enable, and each time the reveal-dragon event fires, so it follows dragon
 * switches. The text is rebuilt from scratch on each call by assigning labelStats and then
 * appending lines to it.
 */
using Dragons.Definitions;
using UnityEngine;

public class DragonStats : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelStats;
    public UILabel labelDesc;
    // Use this for initialization
    void Start()
    {
        changeDragon();
    }

    void OnEnable()
    {
        EventManager.anim_revealDragonEvent += changeDragon;
        changeDragon();
    }

    void OnDisable()
    {
        EventManager.anim_revealDragonEvent -= changeDragon;
    }

    private void changeDragon()
    {
        // A failed lookup leaves the name and lore unchanged and shows only an error line.
        var temp = DataManager.player.ReturnGamePlayDragon(DataManager.player.CurrentDragon);
        if (temp != null)
        {
            labelName.text = temp.Name;
          // Prints the enum name, so a Cookie dragon reads "Cookie Dragon".
          labelStats.text = temp.DType + " Dragon\n\n";
          labelStats.text += "Gems Per Second: " + DataManager.player.ReturnCurrentDragonGPS() + "\n";
          labelStats.text += "Gem Type: " + temp.DType.ToString() + "\n";
          labelStats.text += "Total Clicks: " + temp.LifeTimeClicks + "\n";

          // Hours come from TotalHours, floored. Minutes and seconds are the TimeSpan components
          // within the hour and within the minute.
          float hours = Mathf.Floor((float)Helper.getElapsedTime(DataManager.player.GetTimeStarted).TotalHours);
          float minutes = Mathf.Floor(Helper.getElapsedTime(DataManager.player.GetTimeStarted).Minutes);
          float seconds = Mathf.Floor(Helper.getElapsedTime(DataManager.player.GetTimeStarted).Seconds);

          // Only the largest non-zero unit is shown: 1 h 20 m reads "1 hour", 0 h 5 m reads "5
          // min", and 0 h 0 m 42 s reads "42 sec".
          if (hours > 0)
          {
              // The singular is used only when the floored value is exactly 1.
              var s = hours > 1 ? "hours" : "hour";
            labelStats.text += "Time Since Started: " + Mathf.Floor((float)Helper.getElapsedTime(DataManager.player.GetTimeStarted).TotalHours) + " " + s + "\n";
          }
          else if (minutes > 0)
          {
            labelStats.text += "Time Since Started: " + Mathf.Floor(Helper.getElapsedTime(DataManager.player.GetTimeStarted).Minutes) + " min\n";
          }
          else
          {
            labelStats.text += "Time Since Started: " + Mathf.Floor(Helper.getElapsedTime(DataManager.player.GetTimeStarted).Seconds) + " sec\n";
          }

          // The same unit rule is used for the session, measured from
          // GamePlayManager.SessionStartTime, followed by a blank line before the lore heading.
          hours = Mathf.Floor((float)Helper.getElapsedTime(GamePlayManager.SessionStartTime).TotalHours);
          minutes = Mathf.Floor(Helper.getElapsedTime(GamePlayManager.SessionStartTime).Minutes);
          seconds = Mathf.Floor(Helper.getElapsedTime(GamePlayManager.SessionStartTime).Seconds);
          if (hours > 0)
          {
              var s = hours > 1 ? "hours" : "hour";
            labelStats.text += "Current Session: " + Mathf.Floor((float)Helper.getElapsedTime(GamePlayManager.SessionStartTime).TotalHours) + " " + s + "\n\n";

          }
          else if (minutes > 0)
          {
            labelStats.text += "Current Session: " + Mathf.Floor(Helper.getElapsedTime(GamePlayManager.SessionStartTime).Minutes) + " min\n\n";
          }
          else
          {
            labelStats.text += "Current Session: " + Mathf.Floor(Helper.getElapsedTime(GamePlayManager.SessionStartTime).Seconds) + " sec\n\n";
          }
          labelStats.text += temp.DType + " Dragon Lore:";
            // The lore body goes to its own label; labelStats ends with just the heading.
            labelDesc.text = temp.description;
        }
        else
        {
            labelStats.text = "Error retrieving Dragon Stats.";
        }
    }
}
