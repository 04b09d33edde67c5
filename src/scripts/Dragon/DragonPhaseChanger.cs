/*
 * Shows the right sprite and background for one dragon slot, picked by ID, according to that
 * dragon's DragonPhase. It subscribes to EventManager events on enable and unsubscribes on
 * disable. Switch-start and transition-complete events redraw or clear the slot, reveal and hide
 * events toggle the dragon sprites, transform-start sets isInAnim, and UI toggles hide or re-show
 * the dragon one frame later. showPhase is the one place that maps a phase to active objects and
 * records ActiveDragon. It also refreshes GamePlayManager.lastGPS for every phase except Locked.
 */
using Dragons.Definitions;
using UnityEngine;
using System.Collections;

public class DragonPhaseChanger : MonoBehaviour
{
    /// <summary>
    /// Compared with DataManager.player.CurrentDragon and with dragon IDs, so each instance reacts
    /// only when its own dragon is involved.
    /// </summary>
    public int ID = 1;
    public GameObject AdultDragon;
    public GameObject YoungDragon;
    public GameObject YoungBG;
    public GameObject AdultBG;
    public GameObject LockedBG;

    public bool HideOnMenu = true;
    /// <summary>
    /// Set by animToggle when a transform starts and cleared by reveal. While it is true, checkUp
    /// will not hide the dragon and showActive only turns ActiveDragon back on.
    /// </summary>
    private bool isInAnim;
    /// <summary>
    /// Holds the sprite that showPhase last made visible. It is null for egg and locked phases, so
    /// showActive then has nothing to reactivate.
    /// </summary>
    private GameObject ActiveDragon;

    void OnEnable()
    {
        EventManager.gp_transitionCompleteEvent += checkHidden;
        EventManager.gp_switchDragonEvent += transitionStarted;

        EventManager.anim_revealDragonEvent += reveal;
        EventManager.anim_hideDragonEvent += hideDragon;
        EventManager.anim_startTransformEvent += animToggle;
        EventManager.ui_ToggleEvent += menuToggle;

        // Draws the current phase at once on enable. changePhase ignores the call unless this slot
        // is the current dragon.
        changePhase(DataManager.player.CurrentDragon, DataManager.player.ReturnGamePlayDragon(DataManager.player.CurrentDragon).Phase);
    }

    void OnDisable()
    {
        EventManager.gp_transitionCompleteEvent -= checkHidden;

        EventManager.gp_switchDragonEvent -= transitionStarted;

        EventManager.anim_revealDragonEvent -= reveal;
        EventManager.anim_hideDragonEvent -= hideDragon;
        EventManager.anim_startTransformEvent -= animToggle;
        EventManager.ui_ToggleEvent -= menuToggle;
    }

    private void animToggle()
    {
      isInAnim = true;

    }

    private void menuToggle(string s)
    {
        //if not in menu, hidedragon
        if (DataManager.player.CurrentDragon == ID && s != "closewindows")
        {
            // The coroutine is started by its string name, so renaming checkUp or showActive
            // without updating these strings stops them from running.
            StartCoroutine("checkUp");
        }
        else if (DataManager.player.CurrentDragon == ID && s == "closewindows")
        {
          //in the menu, so reveal last active dragon if we're not in anim
          StartCoroutine("showActive");
        }
    }

    IEnumerator checkUp()
    {
        yield return null; //added to fix sprites not changin properly
        // The conditions are checked again after the wait because the current dragon, the menu
        // state or isInAnim may have changed during that frame.
        if (DataManager.player.CurrentDragon == ID && uiMenuManager.IsUp && !isInAnim)
        {
            hideDragon();
        }

    }

    //If we closewindows, and itsa our dragon, reveal
    IEnumerator showActive()
    {
        yield return null;
        // When no transform is running, this does a full reveal that redraws the phase and clears
        // isInAnim. During a transform it only reactivates the stored sprite and leaves the
        // backgrounds alone.
        if (DataManager.player.CurrentDragon == ID && !isInAnim)
        {
            reveal();
        }
        else if (DataManager.player.CurrentDragon == ID && isInAnim && ActiveDragon != null)
        {
            ActiveDragon.SetActive(true);
        }
    }

    //Always hide targets
    private void transitionStarted(int from, int to, SwitchDirection dir)
    {
      // to is a position in GamePlayDragons, not a dragon ID, so it is turned into an ID here
      // before being compared with this slot.
      int id = DataManager.player.GamePlayDragons[to].ID;

      if (ID == id)
      {
         showPhase(DataManager.player.ReturnGamePlayDragon(id).Phase);
      }

    }

    private void checkHidden()
    {
		// Runs when a transition ends. Slots that are not current turn off all five objects,
		// backgrounds included, unlike hideDragon, which leaves the backgrounds showing.
		int id = DataManager.player.CurrentDragon;
		
		if (ID != id)
		{
			AdultDragon.SetActive(false);
			YoungDragon.SetActive(false);
			YoungBG.SetActive(false);
			AdultBG.SetActive(false);
			LockedBG.SetActive(false);
		}
		else
		{
			changePhase(DataManager.player.CurrentDragon, 
				DataManager.player.ReturnGamePlayDragon(DataManager.player.CurrentDragon).Phase);
		}
    }

    private void changePhase(int id, DragonPhase dphase)
    {
        if (id == ID)
        {
          showPhase(dphase);
        }
    }

    private void reveal()
    {
        if (DataManager.player.CurrentDragon == ID)
        {
            showPhase(DataManager.player.ReturnGamePlayDragon(DataManager.player.CurrentDragon).Phase);
        }


        // Cleared even when this slot is not the current dragon, so any reveal ends the animation
        // state on every slot.
        isInAnim = false;
    }

    private void hideDragon() //we don't really hide, we just show the bg, in order to show when our menu becomes unup
    {
        AdultDragon.SetActive(false);
        YoungDragon.SetActive(false);
    }

    /// <summary>
    /// Sets what shows when.
    /// </summary>
    /// <param name="dphase"></param>
    private void showPhase(DragonPhase dphase)
    {
        // Only Locked sets this to false. The default branch, for example ShareLock, leaves the
        // objects as they were but still refreshes lastGPS.
        bool update = true;
        switch (dphase)
        {
            // Egg and EggCrack share one layout: only the young background shows and there is no
            // dragon sprite.
            case DragonPhase.Egg:
            case DragonPhase.EggCrack:
                AdultDragon.SetActive(false);
                YoungDragon.SetActive(false);
                AdultBG.SetActive(false);
                YoungBG.SetActive(true);
                LockedBG.SetActive(false);
                ActiveDragon = null;
                break;
          
            case DragonPhase.Young:
                AdultDragon.SetActive(false);
                AdultBG.SetActive(false);
                YoungDragon.SetActive(true);
                YoungBG.SetActive(true);
                LockedBG.SetActive(false);
                ActiveDragon = YoungDragon;        
                break;
          
            case DragonPhase.Adult:
                YoungDragon.SetActive(false);
                YoungBG.SetActive(false);
                AdultDragon.SetActive(true);
                AdultBG.SetActive(true);
                LockedBG.SetActive(false);
                ActiveDragon = AdultDragon;
                break;

            case DragonPhase.Locked:
                YoungDragon.SetActive(false);
                YoungBG.SetActive(false);
                AdultDragon.SetActive(false);
                AdultBG.SetActive(false);
                LockedBG.SetActive(true);
                ActiveDragon = null;
                update = false;
                break;

            default:break;
        }

        if (update)
        {
            // Writes the current dragon's GPS into a shared static value, whatever this slot's ID
            // is.
            GamePlayManager.lastGPS = DataManager.player.ReturnCurrentDragonGPS();
        }
    }
}
