/*
 * Drives one row of the upgrade shop list: it fills labels, a gem or key badge and an icon from an
 * UpgradeDefinition, recolors the row as it becomes affordable or not, and decides whether the row
 * should be revealed. Rows coordinate through EventManager: a Special row broadcasts the ID it
 * depends on, the matching row answers with its GameObject, and the Special row then compares that
 * row's CurrentSPC with its own dorder. Click and GPO rows instead compare dorder with the
 * CurrentClick and CurrentGPO counters on the ShopUpgrade three parents up. SetItemData must run
 * before Start, because Start and the event handlers read item. Showing and hiding go through a
 * TweenScale on the row's view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dragons.Definitions;

public class UpgradeListItem : MonoBehaviour
{
    /// <summary>
    /// Prefixed to item.Icon to build the key looked up in IconTextures, whose keys are sprite
    /// asset names.
    /// </summary>
    public string IconPrefix = "ItemIcon_";

    public Camera UICamera;

    public UILabel nameLabel;
    public UILabel costLabel;
    public UILabel descLabel;
    public UILabel extraLabel;
    public UILabel qtyLabel;
    public UILabel gpsLabel;
    public UILabel perSecondLabel;
    public GameObject blocker;
    public GameObject flasher;
    public GameObject itemView;
    public GameObject itemSpacerView;
    public GameObject separator;

    //Gems
    public GameObject FireGem;
    public GameObject GreenGem;
    public GameObject LavaGem;
    public GameObject UndeadGem;
    public GameObject ThreeHeadGem;
    public GameObject EnergyGem;
    public GameObject SmokeGem;
    public GameObject GoldGem;
    public GameObject FaerieGem;
    public GameObject SteamPunkGem;
    public GameObject IceGem;
    public GameObject SlimeGem;
    public GameObject CookieGem;
    public GameObject KeyGem;

    /// <summary>
    /// Resource name under "SoundFX/" that Start registers with AudioMan and that is played on
    /// purchase; an empty string skips registration.
    /// </summary>
    public string SoundFX = "Upgrade_Buy";
    public float sfxVolume = 0.5f;

    public UISprite icon;
    public UI2DSprite spriteIcon;
    public GameObject texIcon;

    public UITable grid;
    public UpgradeDefinition item;
    /// <summary>
    /// Set by the first ShowItemData; _updateCostLabel ignores cost events until it is true.
    /// </summary>
    private bool itemDataLoaded = false;
    /// <summary>
    /// Lets ShowItemData push one _updateCostLabel call after the first load, once
    /// DataManager.FirstLoad is false.
    /// </summary>
    private bool isItemInit = true;
    private Color ColorRed = new Color(255, 000, 000);
    private Color ColorOrange = new Color(255, 149, 000);
    private Color ColorWhite = new Color(255, 255, 255);
    private Color ColorGray = new Color(128, 128, 128);
    private bool isNew;
    /// <summary>
    /// Copy of item.ID taken in SetItemData; resetitem and updateConditions match event IDs against
    /// it.
    /// </summary>
    private int ID;
    /// <summary>
    /// True once the reveal logic has shown the row; Special rows are only revealed while it is
    /// false.
    /// </summary>
    private bool shown = false;
    /// <summary>
    /// Marks a hide tween in progress so onTweenFinished deactivates itemView instead of refreshing
    /// anchors.
    /// </summary>
    private bool dead = false;
    /// <summary>
    /// Together with gemloaded, makes ShowIcon and ShowGem act once until a reset clears the flag.
    /// </summary>
    private bool iconloaded = false;
    private bool gemloaded = false;
    /// <summary>
    /// Whether the row currently wears the unaffordable red and gray style, so Update recolors only
    /// when affordability changes.
    /// </summary>
    private bool blocked = false;
    /// <summary>
    /// Shared by every row; filled once by setUpTextures with sprites keyed by asset name.
    /// </summary>
    public static Dictionary<string, Sprite> IconTextures = null;
    public static string[] IconNames = null;
    private string operatorString = "+ ";

    /// <summary>
    /// Whether the shop icon bounce has already fired for this row; SetItemData sets it for
    /// non-Normal rows so only Normal rows bounce.
    /// </summary>
    private bool bounced = false;
    private UpdateDefinition affectedItem;

    private bool repositioning = false;
    private Vector3 scaleOrigin;

    /// <summary>
    /// The row whose item ID equals item.AffectUpgradeID, received through setOBJ; Special rows
    /// read its CurrentSPC.
    /// </summary>
    private GameObject normalObject;
    /// <summary>
    /// Found lazily as the great-grandparent GameObject, which carries the ShopUpgrade tier
    /// counters.
    /// </summary>
    public GameObject shop;

    private bool normalSet = false;
    /// <summary>
    /// Special tier counter on a Normal row: Special rows linked to it are revealed when it equals
    /// their dorder minus 1.
    /// </summary>
    public int CurrentSPC = 0;

    public TweenScale tween;
    /// <summary>
    /// True while ShowItemData runs; waitforupdate waits for it to clear before refreshing again.
    /// </summary>
    private bool initemupdate;
    /// <summary>
    /// Last result of isAvailableToShow, written as a side effect of each evaluation.
    /// </summary>
    public bool avail;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // Only Normal rows start from the definition's CurrentSPC; every other type starts at 0.
        CurrentSPC = 0;
        if (item.UType == UpgradeType.Normal)
            CurrentSPC = item.CurrentSPC;
        if (item != null && !itemDataLoaded)
            ShowItemData();

        // Special rows start asking for the row they depend on; Update repeats the request until a
        // reply sets normalSet.
        if (item.UType == UpgradeType.Special)
            checkfornormal();

        tween.duration = 0.3f;

        if (SoundFX != string.Empty)
        {
            // Registers the purchase sound as an SFX track so spooge can play it by name.
            AudioMan.GetInstance().addTrack(new AudioTrack(SoundFX, (AudioClip)Resources.Load("SoundFX/" + SoundFX), TrackType.SFX, sfxVolume));
        }
    }
        
    /// <summary>
    /// Broadcasts item.AffectUpgradeID; the row with that ID answers through checkForObject and
    /// gp_SetOBJ, which lands in setOBJ.
    /// </summary>
    public void checkfornormal()
    {
        if (!normalSet)
            EventManager.gp_CheckForOBJ(item.AffectUpgradeID);
    }

    /// <summary>
    /// Sets the item data.
    /// </summary>
    /// <param name="i">The upgrade definition.</param>
    public void SetItemData(UpgradeDefinition i)
    {
        item = i;
        ID = item.ID;
        // Non-Normal rows never take part in the affordability bounce and get their extra label
        // filled at once.
        if (item.UType != UpgradeType.Normal)
        {
            bounced = true;
            setAffectedData();
        }
    }

    /// <summary>
    /// Event-driven counterpart of ResetItemData that only reacts when the broadcast ID equals this
    /// row's ID.
    /// </summary>
    private void resetitem(int id)
    {
        if (ID == id)
        {
            normalSet = false;
            // Badges and the icon are cleared and their flags reset so ShowItemData can pick them
            // again for changed data.
            resetgems();
            gemloaded = false;
            iconloaded = false;
            CurrentSPC = 0;
            if (item.UType == UpgradeType.Normal)
                CurrentSPC = item.CurrentSPC;
            if (item.UType == UpgradeType.Special)
                checkfornormal();
            ShowItemData();
        }
    }
    /// <summary>
    /// Resets the item data.
    /// </summary>
    public void ResetItemData()
    {
        normalSet = false;
        resetgems();
        gemloaded = false;
        iconloaded = false;
        CurrentSPC = 0;
        if (item.UType == UpgradeType.Normal)
            CurrentSPC = item.CurrentSPC;
        if (item.UType == UpgradeType.Special)
            checkfornormal();
        ShowItemData();
    }

    /// <summary>
    /// Hides the badges so ShowGem can enable the one that fits the current item.
    /// </summary>
    void resetgems()
    {
        FireGem.SetActive(false);
        GreenGem.SetActive(false);
        LavaGem.SetActive(false);
        UndeadGem.SetActive(false);
        ThreeHeadGem.SetActive(false);
        EnergyGem.SetActive(false);
        SmokeGem.SetActive(false);
        GoldGem.SetActive(false);
        FaerieGem.SetActive(false);
        SteamPunkGem.SetActive(false);
        IceGem.SetActive(false);
        SlimeGem.SetActive(false);
        KeyGem.SetActive(false);
    }

    /// <summary>
    /// Answers a dependency request: when the requested ID is this row's, it sends back its own
    /// GameObject.
    /// </summary>
    private void checkForObject(int id)
    {
        if (id == item.ID)
        {
            EventManager.gp_SetOBJ(id, gameObject);
        }
    }

    /// <summary>
    /// Only a Special row depending on this ID keeps the reply; Normal rows ignore it.
    /// </summary>
    private void setOBJ(int id, GameObject g)
    {
        if (item.AffectUpgradeID == id && item.UType == UpgradeType.Special)
        {
            normalObject = g;
            normalSet = true;
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        checkfornormal();
        // Nothing is recomputed during screen transitions or while the shop is loading.
        if (!TransitionManager.InTransition && !ShopUpgrade.isloading)
        {
            bool caa = CanAfford;
            // On the change to affordable the row turns orange cost and white name, and a Normal
            // row bounces the shop icon once, only when the menu is not up.
            if (caa && blocked)
            {
                blocked = false;
                costLabel.color = Helper.ColorOrange;
                nameLabel.color = Helper.ColorWhite;
                itemView.gameObject.GetComponent<UIButton>().defaultColor = Helper.ColorWhite;
                itemView.gameObject.GetComponent<UIButton>().hover = Helper.ColorWhite;
                
                if (!bounced)
                {
                    if (!uiMenuManager.IsUp)
                    {
                        EventManager.BounceIcon(UIScreens.ShopUpgrade);
                    }
                    bounced = true;
                }
            }

            // On the change to unaffordable the cost turns red and the name and button gray.
            if (!caa && !blocked)
            {
                blocked = true;
                costLabel.color = Helper.ColorRed;
                nameLabel.color = Helper.ColorGray;
                itemView.gameObject.GetComponent<UIButton>().defaultColor = Helper.ColorGray;
                itemView.gameObject.GetComponent<UIButton>().hover = Helper.ColorGray;
            }

            // Reveal checks only run while the menu is up and only for tiered, non-Normal rows.
            if (uiMenuManager.IsUp)
            {
                if (item.UType != UpgradeType.Normal)
                {
                    bool show = false;
                    if (shop == null)
                        shop = transform.parent.parent.parent.gameObject;
                    
                    switch (item.UType)
                    {
                        case UpgradeType.Click:
                            int c = shop.GetComponent<ShopUpgrade>().CurrentClick;
                            // With counter 0 the tier with dorder 1 shows; with counter 2 the tier
                            // with dorder 3 shows; locked tiers never show.
                            if (c == 0 && item.dorder == 1 && !item.Locked || c > 0 && c == item.dorder - 1 && !item.Locked)
                                show = true; //You can show me (the first!)
                            break;

                        case UpgradeType.GPO:
                            int g = shop.GetComponent<ShopUpgrade>().CurrentGPO;
                            if (g == 0 && item.dorder == 1 && !item.Locked || g > 0 && g == item.dorder - 1 && !item.Locked)
                                show = true; //You can show me (the first!)
                            break;
                        case UpgradeType.Special:
                            if (!item.Locked && !shown)
                            {
                                // With the linked row's CurrentSPC at 2, the Special tier with
                                // dorder 3 is revealed.
                                int s = normalObject.GetComponent<UpgradeListItem>().CurrentSPC;
                                if (s == item.dorder-1)
                                {
                                     show = true; //You can show me (the first!)
                                }
                            }
                            break;
                    }

                    // A row is revealed once; after that only becoming locked hides it again,
                    // through the tween.
                    if (!shown && show)
                    {
                        SetActiveItemView(show);
                        shown = true;
                        if (item.UType != UpgradeType.Normal)
                            setAffectedData();
                        if (!uiMenuManager.IsUp)
                        {
                            EventManager.BounceIcon(UIScreens.ShopUpgrade);
                        }
                    }
                    else if (item.Locked && shown)
                    {
                        SetActiveItemView(false);
                        shown = false;
                    }
                }
            }
        }
    }

    void OnEnable()
    {
        // Subscriptions are paired with OnDisable so disabled rows stop answering cost,
        // visibility, dependency, order and reset events.
        EventManager.ui_updateUpgradeEvent += _updateCostLabel;
        EventManager.ui_showhideupgradeEvent += updateConditions;

        EventManager.gp_checksObjEvent += checkForObject;
        EventManager.gp_setSObjEvent += setOBJ;
        EventManager.gp_setdorderEvent += SetOrder;
        EventManager.gp_resetObjEvent += resetitem;
    }

    void OnDisable()
    {
        EventManager.ui_updateUpgradeEvent -= _updateCostLabel;
        EventManager.ui_showhideupgradeEvent -= updateConditions;

        EventManager.gp_checksObjEvent -= checkForObject;
        EventManager.gp_setSObjEvent -= setOBJ;
        EventManager.gp_setdorderEvent -= SetOrder;
        EventManager.gp_resetObjEvent -= resetitem;
    }

    /// <summary>
    /// Records a new tier for the matching row: Click and GPO tiers go into the shop-wide counters
    /// that every row of that type reads, while Special tiers go into this row's CurrentSPC for its
    /// linked Special rows.
    /// </summary>
    public void SetOrder(int id, int dorder, UpgradeType ut)
    {
        if (id == item.ID)
        {
            switch (ut)
            {
                case UpgradeType.Click:
                    shop.GetComponent<ShopUpgrade>().CurrentClick = dorder;
                    break;

                case UpgradeType.GPO:
                    shop.GetComponent<ShopUpgrade>().CurrentGPO = dorder;
                    break;
                case UpgradeType.Special:
                    CurrentSPC = dorder;
                    break;
 
            }
        }
    }

    /// <summary>
    /// Raises the click event.
    /// </summary>
    public void OnItemClick()
    {
        // A cost below 1 is a gem purchase: the effect plays only if affordable, but
        // PurchaseUpgrade is called either way; a positive cost is paid in keys and needs
        // confirmation.
        if (item.RealCost < 1)
        {
            if (CanAfford)
            {
                spooge();
            }
            DataManager.player.PurchaseUpgrade(item.ID);
        }
        else if (item.RealCost > 0)
        {
            // The handler is attached before the confirm modal opens and ModalResponse detaches it
            // after any answer.
            EventManager.ui_ModalClickedEvent += ModalResponse;
            EventManager.ui_ShowHideSingleUIScreen(UIScreens.ModalConfirm, true);
            EventManager.SetModalConfirmMessage("Use " + item.RealCost + " keys to unlock this upgrade?");
        }
    }

    void spooge()
    {
        Vector3 ptemp = Vector3.zero;
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			RaycastHit hit;
			if (Physics.Raycast(UICamera.ScreenToWorldPoint(Input.GetTouch(0).position), UICamera.transform.forward, out hit, 1000))
			{
				ptemp = hit.point;
			}
		}
		else
		{
			RaycastHit hit;
			if (Physics.Raycast(UICamera.ScreenToWorldPoint(Input.mousePosition), UICamera.transform.forward, out hit, 1000))
			{
				ptemp = hit.point;
			}
		}
        // Spawns the Button_Juice effect prefab, plays the purchase sound and places the effect at
        // the mouse position's world point.
        GameObject gg = (GameObject)Instantiate(Resources.Load("GeneralPrefabs/Button_Juice"));
        AudioMan.GetInstance().play(SoundFX, 0f);


        gg.transform.position = UICamera.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// Fills extraLabel only when the player owns the affected upgrade, for example UseMultiplier
    /// with an amount of 2 reads "x2 Upgrade"; otherwise it stays empty.
    /// </summary>
    private void setAffectedData()
    {
    
    
        if (extraLabel != null)
            extraLabel.text = string.Empty;
        
        List<UpgradeDefinition> l = DataManager.player.ReturnOwnedUpgrades(item.AffectUpgradeID);

        if (l.Count > 0)
        {
            UpgradeDefinition u = l[0];
            string name = u.Name;
            
            string sign = ((item.UseMultiplier) ? "x" : "+");
            
            string ps = ((u.UType == UpgradeType.GPO ) ? " GPO" : " GPS");
            switch (u.UType)
            {
                case UpgradeType.GPO:
                    ps = " GPO";
                    break;
                    
                case UpgradeType.Click:
                    ps = " to Clicks";
                    break;
            }
            if (extraLabel != null)
            {
                extraLabel.text = sign + UIManager.FormatLargeNumber(item.SpecialUpgradeAmount, true) + " Upgrade";
            }

        }
    }

    /// <summary>
    /// Shows the item data.
    /// </summary>
    public void ShowItemData()
    {
        // Marks a refresh in progress so a cost event arriving now is deferred by waitforupdate.
        initemupdate = true;
        if (item != null)
        {
            // Once set to "- " by a negative GPS, operatorString keeps that sign for later
            // refreshes.
            if (item.GPS < 0)
            {
                operatorString = "- ";
            }
            nameLabel.text = item.Name;
            // PurchaseOnly upgrades show their key price RealCost instead of the gem cost.
            float cost = (item.PurchaseOnly) ? item.RealCost : item.CurrentCost;

            costLabel.text = UIManager.FormatLargeNumber(cost, true);
            if (qtyLabel != null)
                qtyLabel.text = "x" + item.QuantityOwned;
            if (item.UType == UpgradeType.Normal)
            {
                if (gpsLabel != null)
                    gpsLabel.text = operatorString + UIManager.FormatLargeNumber(item.GPS, true);
                // Normal rows with no positive GPS hide the rate, per-second text, separator and
                // quantity.
                if (item.GPS <= 0)
                {
                    if (gpsLabel != null)
                        gpsLabel.text = string.Empty;
                    if (perSecondLabel != null)
                        perSecondLabel.text = string.Empty;
                    if (separator != null)
                        separator.SetActive(false);
                    if (qtyLabel != null)
                        qtyLabel.text = string.Empty;
                }
            }
            else
            {
                if (descLabel != null)
                    descLabel.text = item.Description;
                if (item.UType == UpgradeType.Click)
                {
					// Tier rows show tiers already passed, so dorder 3 reads "x2".
					qtyLabel.text = "x" + (item.dorder - 1);
                    gpsLabel.text = "+" + UIManager.FormatLargeNumber(item.SpecialUpgradeAmount, true) + " gems per click.";
                }
                else if (item.UType == UpgradeType.GPO)
                {
					qtyLabel.text = "x" + (item.dorder - 1);
                    // GPO is multiplied by 100 for display, so 0.05 is shown as 5 percent.
                    gpsLabel.text = "+" + UIManager.FormatLargeNumber(item.GPO * 100, true) + "% offline gems.";
                }
            }

            // First refresh after loading pulls owned quantity and cost from player data once.
            if (!DataManager.FirstLoad && isItemInit)
            {
                _updateCostLabel(item.ID, 0);
                isItemInit = false;
            }
        }
        // Both branches re-evaluate visibility; the first call also marks data as loaded.
        if (!itemDataLoaded)
        {
            itemDataLoaded = true;
            SetActiveItemView(isAvailableToShow);
        }
        else
        {
            SetActiveItemView(isAvailableToShow);
        }
        initemupdate = false;
        // Badge and icon are applied last; their loaded flags keep repeat calls from redoing them.
        ShowGem();
        ShowIcon();
    }
    private void _showNew(int id, bool show)
    {
        if (id == 0)
        {
            isNew = show;
        }
        else if (id == item.ID)
        {
            isNew = show;
        }
    }

    /// <summary>
    /// For the matching loaded row, copies quantity and cost from the player's owned copy, then
    /// lets waitforupdate redraw after any refresh in progress; the recoloring below runs on every
    /// event, whatever the ID.
    /// </summary>
    private void _updateCostLabel(int id, float cost)
    {
        if (id == item.ID && itemDataLoaded)
        {
            List<UpgradeDefinition> l = DataManager.player.ReturnOwnedUpgrades(id);
            if (l.Count > 0)
            {
                UpgradeDefinition u = l[0];
                item.QuantityOwned = u.QuantityOwned;
                item.CurrentCost = (item.PurchaseOnly) ? u.RealCost : u.CurrentCost;
				StartCoroutine("waitforupdate");
            }
        }
        // Coloring here follows visibility rather than affordability, and Update corrects it when
        // affordability changes.
        bool show = isAvailableToShow;
        if (show)
        {
            blocked = false;
            costLabel.color = Helper.ColorOrange;
            nameLabel.color = Helper.ColorWhite;
            itemView.gameObject.GetComponent<UIButton>().defaultColor = Helper.ColorWhite;
            itemView.gameObject.GetComponent<UIButton>().hover = Helper.ColorWhite;
        }
        else
        {
            blocked = true;
            costLabel.color = Helper.ColorRed;
            nameLabel.color = Helper.ColorGray;
            itemView.gameObject.GetComponent<UIButton>().defaultColor = Helper.ColorGray;
            itemView.gameObject.GetComponent<UIButton>().hover = Helper.ColorGray;
        }
        
    }
	
	/// <summary>
	/// Waits frames until initemupdate clears so ShowItemData never starts while another refresh is
	/// running.
	/// </summary>
	IEnumerator waitforupdate()
	{
		while (initemupdate)
			yield return null;
		
		ShowItemData();
	}

    private bool checkConditions()
    {
        if (!item.Locked && item.dorder > 0)
        {
            return DataManager.player.IsUpgradeAvailableToShow(item.ID);
        }
        else
        {
            return item.Locked;
        }
    }

    /// <summary>
    /// Only reveals the row when it is available; it never hides one.
    /// </summary>
    public void updateConditions(bool unlock, int u)
    {
        if (u == ID)
        {
            bool show = isAvailableToShow;
            if (show)
            {
                
                SetActiveItemView(show);
                shown = true;
                if (item.UType != UpgradeType.Normal)
                    setAffectedData();
            }
        }
    }

    /// <summary>
    /// Showing snaps the view to full scale and tweens toward 1; hiding tweens the y scale to 0 and
    /// sets dead; a false request with tweenout false does nothing.
    /// </summary>
    private void SetActiveItemView(bool b, bool tweenout = true)
    {
        if (b)
        {
            if (dead)
                dead = false;
            
            itemView.transform.localScale = new Vector3(1f, 1f, 1f);
            tween.ResetToBeginning();
            tween.to = new Vector3(1f, 1f, 1f);
            tween.enabled = true;
            itemView.SetActive(b);
        }
        else if(!b && tweenout)
        {
            tween.ResetToBeginning();
            tween.to = new Vector3(1f, 0, 1f);
            dead = true;
            tween.enabled = true;
        }
        

    }

    //Inserted CoRoutine to reposition the items
    IEnumerator setgrid(bool show)
    {
        grid.Reposition();
        yield return null;
        itemView.BroadcastMessage("UpdateAnchors");
    }

    /// <summary>
    /// After a hide the view is deactivated; after a show, anchors under the parent are refreshed
    /// for the new layout.
    /// </summary>
    public void onTweenFinished()
    {
        tween.enabled = false;
        if (dead)
        {
            itemView.SetActive(false);
        }
        else
        {
            transform.parent.gameObject.BroadcastMessage("UpdateAnchors");
        }
    }

    /// <summary>
    /// PurchaseOnly items compare key count with RealCost, others compare gems with CurrentCost;
    /// with 100 gems and a cost of 120 this is false.
    /// </summary>
    bool CanAfford
    {
        get
        {
            if (item.PurchaseOnly)
            {
                return (DataManager.player.ReturnKeyCount() >= item.RealCost);
            }
            return (DataManager.player.ReturnCurrentDragonGems() >= item.CurrentCost);
        }
    }

    //Requirement lock
    bool isAvailableToShow
    {
        // Tier rows use the same reveal rules as Update, a Special row also needs its linked row
        // and must not be shown yet, and Normal rows show when their status is Available or New;
        // the result is stored in avail.
        get
        { 
            if (shop == null)
                shop = transform.parent.parent.parent.gameObject;
            bool show = false;
            switch (item.UType)
            {
                case UpgradeType.Click:
                    int c = shop.GetComponent<ShopUpgrade>().CurrentClick;
                    if (c == 0 && item.dorder == 1 && !item.Locked || c > 0 && c == item.dorder - 1 && !item.Locked)
                        show = true; //You can show me (the first!)
                    break;
                    
                case UpgradeType.GPO:
                    int g = shop.GetComponent<ShopUpgrade>().CurrentGPO;
                    if (g == 0 && item.dorder == 1 && !item.Locked || g > 0 && g == item.dorder - 1 && !item.Locked)
                        show = true; //You can show me (the first!)
                    break;
                    
                case UpgradeType.Special:
                    if (!item.Locked && !shown && normalObject != null)
                    {
                        int s = normalObject.GetComponent<UpgradeListItem>().CurrentSPC;
                        if (s == item.dorder-1)
                        {
                            show = true; //You can show me (the first!)
                        }
                    }
                    break;

                case UpgradeType.Normal:
						if (item.UStatus == UpgradeStatus.Available || item.UStatus == UpgradeStatus.New)
                        { 
							show = true;
						}
                break;
            }
			avail = show;
            return show;
        }
    }

    void ShowGem()
    {
        // Key-priced items show only the key badge; otherwise the badge matching the dragon type
        // is enabled once, and types without a case enable none.
        if (item.RealCost > 0)
        {
            showKey();
        }
        else
        {
            if (!gemloaded)
            {
                switch (item.DType)
                {
                    case Dragons.Definitions.DragonType.Energy:
                        enableGem(EnergyGem);
                        break;
                    case Dragons.Definitions.DragonType.Faerie:
                        enableGem(FaerieGem);
                        break;
                    case Dragons.Definitions.DragonType.Fire:
                        enableGem(FireGem);
                        break;
                    case Dragons.Definitions.DragonType.Gold:
                        enableGem(GoldGem);
                        break;
                    case Dragons.Definitions.DragonType.Green:
                        enableGem(GreenGem);
                        break;
                    case Dragons.Definitions.DragonType.Ice:
                        enableGem(IceGem);
                        break;
                    case Dragons.Definitions.DragonType.Lava:
                        enableGem(LavaGem);
                        break;
                    case Dragons.Definitions.DragonType.Slime:
                        enableGem(SlimeGem);
                        break;
                    case Dragons.Definitions.DragonType.Smoke:
                        enableGem(SmokeGem);
                        break;
                    case Dragons.Definitions.DragonType.SteamPunk:
                        enableGem(SteamPunkGem);
                        break;
                    case Dragons.Definitions.DragonType.ThreeHead:
                        enableGem(ThreeHeadGem);
                        break;
                    case Dragons.Definitions.DragonType.Undead:
                        enableGem(UndeadGem);
                        break;
                }
            }
        }
    }

    void showKey()
    {
        // Every type badge is turned off so only the key badge stays visible.
        enableGem(EnergyGem, false);
        enableGem(FaerieGem, false);
        enableGem(FireGem, false);
        enableGem(GoldGem, false);
        enableGem(GreenGem, false);
        enableGem(IceGem, false);
        enableGem(LavaGem, false);
        enableGem(SlimeGem, false);
        enableGem(SmokeGem, false);
        enableGem(SteamPunkGem, false);
        enableGem(ThreeHeadGem, false);
        enableGem(UndeadGem, false);
        enableGem(KeyGem);
    }

    /// <summary>
    /// Marks the badge as loaded even when the GameObject is unset, so ShowGem does not retry.
    /// </summary>
    void enableGem(GameObject gemGO, bool enable = true)
    {
        if (gemGO != null)
        {
            gemGO.SetActive(enable);
        }
        gemloaded = true;
    }

    /// <summary>
    /// Builds the shared sprite table on first use; a missing key leaves the sprite as it was but
    /// still marks the icon loaded.
    /// </summary>
    void ShowIcon()
    {
        if (!iconloaded)
        {
			string id = item.Icon;
            if (IconTextures == null)
                setUpTextures();
            if (IconTextures != null)
            {
                if (IconTextures.ContainsKey(IconPrefix + id))
                {
					spriteIcon.sprite2D = IconTextures[IconPrefix + id];
                }
                iconloaded = true;
            }
        }
    }

    /// <summary>
    /// Loads every sprite under Atlases/ItemIcon into the shared table; two sprites with the same
    /// name would make Dictionary.Add throw.
    /// </summary>
    public static void setUpTextures()
    {
        if (IconTextures == null)
        {
            IconTextures = new Dictionary<string, Sprite>();
            Sprite[] resources = Resources.LoadAll<Sprite>("Atlases/ItemIcon");
            if (resources != null)
            {
                for (var i = 0; i < resources.Length; ++i)
                {
                    IconTextures.Add(resources[i].name, resources[i]);
                    
                }
            }
        }
    }

    void flash()
    {
        if (flasher != null)
        {
            flasher.GetComponent<Animation>().Play("flasher");
        }
    }



    IEnumerator flashoff()
    {
        while (flasher.GetComponent<Animation>().IsPlaying("flasher"))
            yield return null;
        flasher.SetActive(false);
    }

    IEnumerator flashOnShow()
    {
        yield return new WaitForEndOfFrame();
    }

    void showSlideInAnimation()
    {
        iTween.MoveFrom(itemView, new Vector3(0, -10f, 0), 1f);
    }
    
    /// <summary>
    /// On Ok, buys only when enough keys are held, otherwise opens the purchase modal with a
    /// notice; any answer ends the subscription.
    /// </summary>
    private void ModalResponse(ModalClickType type){
        switch(type) {
        case ModalClickType.Ok:

                if (CanAfford)
                {
                    spooge();
                    DataManager.player.PurchaseUpgrade(item.ID);
                }else{
                    //Bring up the modal
                    EventManager.NewsFlash("You do need more keys to unlock this upgrade!");
                    EventManager.ui_ShowHideSingleUIScreen(UIScreens.ModalPurchase, true);
                }
            break;
        }
        EventManager.ui_ModalClickedEvent -= ModalResponse;
    }
}
