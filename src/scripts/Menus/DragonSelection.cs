/*
 * Drives one entry on the dragon selection screen. It fills the labels, the thumbnail, the lock
 * blocker and the selected marker for dragon ID. On click it either opens the purchase prompt for
 * a share-locked dragon or switches play to this dragon. The information is refreshed on enable,
 * when setDragon assigns an ID, and when the show-UI event names this screenType. setDragonInfo
 * fetches the dragon again each time, so the labels follow the current player data.
 */
using Dragons.Definitions;
using UnityEngine;

public class DragonSelection : MonoBehaviour
{
    /// <summary>
    /// uiShow refreshes only when the shown screen equals this value.
    /// </summary>
    public UIScreens screenType = UIScreens.AllDragons;
    public int ID;
    public GameObject Blocker;
    public GameObject Selected;

    public UILabel LabelGPS;
    public UILabel LabelGems;
    public UILabel LabelName;
    public DragonDefinition dragon;
    public DragonThumbs thumbs;
    public MenuButtonClick menuButton;

    /// <summary>
    /// Resets active thumbnail buttons
    /// </summary>
    public void OnEnable()
    {
        EventManager.ui_ShowUIEvent += uiShow;
        // setDragonInfo fetches by ID anyway; this check only skips the refresh when no dragon has
        // been assigned yet.
        if (dragon != null)
        {
            setDragonInfo();
        }

    }

    public void OnDisable()
    {
        EventManager.ui_ShowUIEvent -= uiShow;
    }

    public void uiShow(UIScreens s, bool show, bool hideothers)
    {
        if (s == screenType)
        {
   
            setDragonInfo();
        }
    }

    public void setDragon(int id)
    {
        ID = id;
        dragon = DataManager.player.ReturnGamePlayDragon(ID);

        if (dragon != null)
        {
            setDragonInfo();
        }
    }

    private void setDragonInfo()
    {
      dragon = DataManager.player.ReturnGamePlayDragon(ID);
      // Zero or negative totals show a plain "0" instead of a formatted number. The GPS label then
      // gets "/ps" added, giving for example "0/ps".
      LabelGems.text = dragon.TotalGemsOwned > 0
         ? UIManager.FormatLargeNumber(dragon.TotalGemsOwned, true)
         : "0";
      LabelGPS.text = dragon.GPS > 0 ? UIManager.FormatLargeNumber(dragon.GPS, true) : "0";
      LabelGPS.text += "/ps";
      LabelName.text = dragon.Name;
      
      // Thumbnail indices start at 0 and are offset by one from the ID, so ID 3 activates
      // thumbs[2]. DragonThumbs falls back to thumbs[0] when the index is out of range.
      thumbs.Activate(ID - 1);

      // Both the Locked and the ShareLock phases put the blocker over the entry.
      if (dragon.Phase == DragonPhase.Locked || dragon.Phase == DragonPhase.ShareLock)
      {
         Blocker.SetActive(true);
      }
      else
      {
         Blocker.SetActive(false);
      }

      if (dragon.ID == DataManager.player.CurrentDragon)
      {
        Selected.SetActive(true);
      }
      else
      {
        Selected.SetActive(false);
      }

      if (dragon.DType == DragonType.Cookie)
      {
        // For the Cookie dragon, the MenuButtonClick on the thumbnail child named "Cookie" is
        // turned off while it is share-locked and back on otherwise.
        MenuButtonClick p = thumbs.gameObject.transform.Find("Cookie").GetComponent<MenuButtonClick>();
        if (p != null)
        {
          if (dragon.Phase == DragonPhase.ShareLock)
          {
            p.enabled = false;
          }
          else
          {
            p.enabled = true;
          }
        }
      }
    }

    /// <summary>
    /// Share-locked dragons only raise the purchase prompt. Any other dragon goes through the full
    /// switch sequence.
    /// </summary>
    public void Clicked()
    {
      if (dragon.Phase == DragonPhase.ShareLock)
      {
        if(menuButton != null)
        {
          menuButton.remoteClick();
        }
            EventManager.NewsFlash("Purchase any amount of gems to unlock Krumblor!");
            EventManager.ui_ShowHideSingleUIScreen(UIScreens.ModalPurchase, true, false);
      }
      else
      {
        if (DataManager.player.CurrentDragon != ID)
        {
          // The power meter is reset only when moving to a different dragon, not when the current
          // one is clicked again.
          DataManager.player.ResetPowerMeter();
        }

        DataManager.player.SetLastPlayed();
        SwitchDirection dir = SwitchDirection.previous;
        int index = DataManager.player.GamePlayDragons.FindIndex(x => x.ID == ID);
        // If the ID is not in the gameplay list, the method stops before any switch is sent.
        if (index == -1) { return; }

        // The direction is next only when the target sits after the current list position; an
        // equal or earlier position gives previous.
        if (DataManager.player.ListDragonIndex < index)
        {
          dir = SwitchDirection.next;
        }

        // Passes the list index, not the ID, which matches DragonPhaseChanger reading
        // GamePlayDragons[to]. The stats are loaded before the reveal, so listeners that redraw on
        // reveal see the new dragon.
        EventManager.gp_SwitchDragons(DataManager.player.CurrentDragon, index, dir);
        DataManager.player.LoadSwitchedDragonStats(ID);
        EventManager.RevealDragon();
        float gpstotal = DataManager.player.ReturnCurrentDragonGPS();
        // Values up to 0.1 show "0 Per Second". Otherwise the value is rounded to two places
        // first, so 3.456 is formatted from 3.46.
        if (gpstotal <= 0.1f)
          EventManager.ui_UpdateSmallLabel("0 Per Second");
        else
          EventManager.ui_UpdateSmallLabel(UIManager.FormatLargeNumber((float)System.Math.Round(gpstotal, 2), true) + " Per Second");
      }
    }
}
