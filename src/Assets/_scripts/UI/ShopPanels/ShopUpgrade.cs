/*
 * Builds the scrolling upgrade list for the player's current dragon out of pools of pre-made list
 * rows. Start creates four pools (click/GPO rows, normal rows, special rows and blank spacers),
 * each kept under its own holder object parented to this one. It then loads the list for the owned
 * dragon's phase. Each reload, triggered by the hatch-list or transition-complete events, first
 * runs KillAllChildren to move every row under PanelGrid back into its pool. It then runs
 * runPanelUpdate to draw rows from the pools, fill them with the upgrades whose phase fits, and
 * append blank spacers. The killing flag and the static isloading and UITable.xlocked flags mark
 * when a clear or a fill is under way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dragons.Definitions;
using Dragons.Logic;
using System.Linq;

public class ShopUpgrade : MonoBehaviour
{

	/// <summary>
	/// Upgrades for the current dragon, rebuilt by getUpgradesFromPlayer whenever dragon changes;
	/// runPanelUpdate filters it by phase.
	/// </summary>
	List<UpgradeDefinition> all_items;
	List<UpgradeDefinition> owned_items;
	DragonDefinition dragon;
	PlayerStats player;
	GameObject Panel;
	public GameObject listitem;
	public GameObject listSpecialItem;
	public GameObject listClickGPO;
	public GameObject blankItem;

	public List<UpgradeType> upgradeTypes;

	/// <summary>
	/// Number of blank spacer rows appended after the upgrades; only ten blanks are pooled, so any
	/// beyond ten are created fresh with NGUITools.AddChild.
	/// </summary>
	public int BlankItemCount = 2;
	public bool SpecialShop = false;
	public int CurrentGPO = 0;
	public int CurrentClick = 0;
	/// <summary>
	/// Pool sizes, used once in createholders; when a pool runs dry, runPanelUpdate creates extra
	/// rows instead of failing.
	/// </summary>
	public int ClickListCount = 50;
	public int UpgradeListCount = 100;
	public int SpcListCount = 200;

	public UILabel titleLabel;
	public GameObject PanelGrid;
	public static bool xlocked;
	bool firstloaded = false;
	bool killing = false;

	/// <summary>
	/// Pools of idle rows: runPanelUpdate takes from the front, and KillAllChildren appends
	/// returned rows to the back.
	/// </summary>
	List<GameObject> clicklist;
	List<GameObject> upgradelist;
	List<GameObject> spclist;
	List<GameObject> blanklist;

	/// <summary>
	/// Parents that hold idle rows while they are not under PanelGrid.
	/// </summary>
	GameObject ClickHolder;
	GameObject UpgradeHolder;
	GameObject SpcHolder;
	GameObject BlankHolder;

	// Use this for initialization
	void Start()
	{
		player = DataManager.player;
		dragon = player.ReturnOwnedDragon(player.CurrentDragon);

		// dragon must be set first because getUpgradesFromPlayer reads dragon.DType, and the pools
		// must exist before loadstartupitems starts filling the grid.
		all_items = getUpgradesFromPlayer();

		if(titleLabel != null)
			titleLabel.text = dragon.Name;

		createholders();
		StartCoroutine("loadstartupitems");
	}
	
	// Update is called once per frame
	void Update()
	{

	}

	void OnEnable()
	{
		// Each subscription is removed again in OnDisable, so a disabled panel does not rebuild on
		// these events.
		EventManager.gp_loadHatchedListEvent += loadNewPanelObjects;
		EventManager.gp_transitionCompleteEvent += onTransitionComplete;
		EventManager.gp_setCurrentEvent += SetCurrentData;
	}
	void OnDisable()
	{
		EventManager.gp_loadHatchedListEvent -= loadNewPanelObjects;
		EventManager.gp_transitionCompleteEvent -= onTransitionComplete;
		EventManager.gp_setCurrentEvent -= SetCurrentData;
	}

	/// <summary>
	/// Creates the four holders and pre-instantiates every pooled row. The zero-padded name
	/// prefixes (ClickGPO-, ListItem-, Specials-, Blank-) matter, because KillAllChildren sorts
	/// rows back into pools by searching those names.
	/// </summary>
	void createholders()
	{
		clicklist = new List<GameObject>();
		upgradelist = new List<GameObject>();
		spclist = new List<GameObject>();
		blanklist = new List<GameObject>();

		GameObject h_c = new GameObject();
		GameObject h_u = new GameObject();
		GameObject h_s = new GameObject();
		GameObject h_b = new GameObject();

		h_c.name = "clickholder";
		h_u.name = "upgradeholder";
		h_s.name = "spcholder";
		h_b.name = "blankholder";

		h_c.transform.parent = this.transform;
		h_u.transform.parent = this.transform;
		h_s.transform.parent = this.transform;
		h_b.transform.parent = this.transform;

		h_c.transform.localPosition = Vector3.zero;
		h_u.transform.localPosition = Vector3.zero;
		h_s.transform.localPosition = Vector3.zero;
		h_b.transform.localPosition = Vector3.zero;

		h_c.layer = 0;
		h_u.layer = h_c.layer;
		h_s.layer = h_c.layer;
		h_b.layer = h_c.layer;

		ClickHolder = h_c;
		UpgradeHolder = h_u;
		SpcHolder = h_s;
		BlankHolder = h_b;

		for (int i = 1; i <= ClickListCount; i++)
		{
			string number = (i < 10) ? "0" + i.ToString() : i.ToString();
			GameObject newitem = (GameObject)GameObject.Instantiate(listClickGPO);

			newitem.name = "ClickGPO-" + number;
			newitem.transform.parent = ClickHolder.transform;
			newitem.transform.localPosition = Vector3.zero;
			clicklist.Add(newitem);
		}
		for (int i = 1; i <= UpgradeListCount; i++)
		{
			// Three-digit padding: 7 becomes "007", 42 becomes "042", and 150 stays "150".
			string number = (i < 100) ? ((i < 10)? "00" + i.ToString() : "0" + i.ToString()) : i.ToString();

			GameObject newitem = (GameObject)GameObject.Instantiate(listitem);
			newitem.name = "ListItem-" + number;
			newitem.transform.parent = UpgradeHolder.transform;
			newitem.transform.localPosition = Vector3.zero;
			upgradelist.Add(newitem);
		}
			for (int i = 1; i <= SpcListCount; i++)
			{
				//Added this for special offers
				string number = (i < 100) ? ((i < 10)? "00" + i.ToString() : "0" + i.ToString()) : i.ToString();

				GameObject _newitem = (GameObject)GameObject.Instantiate(listSpecialItem);
				_newitem.name = "Specials-" + number;
				_newitem.transform.parent = SpcHolder.transform;
				_newitem.transform.localPosition = Vector3.zero;
				spclist.Add(_newitem);
			}

		// The blank pool is fixed at ten rows, whatever BlankItemCount is.
		for (int i=1; i<=10; i++)
		{
			string number = (i < 10)? "0" + i.ToString() : i.ToString();

			GameObject newitem = (GameObject)GameObject.Instantiate(blankItem);
			newitem.name = "Blank-" + number;
			newitem.transform.parent = BlankHolder.transform;
			newitem.transform.localPosition = Vector3.zero;
			blanklist.Add(newitem);
		}
	}

	/// <summary>
	/// Writes the value both here and on the owned dragon's record, so it outlives the zeroing in
	/// loadNewPanelObjects and is read back by runPanelUpdate.
	/// </summary>
	void SetCurrentData(bool isClick, int i)
	{
		if(isClick)
        {
			CurrentClick = i;
			DataManager.player.DragonsOwned[DataManager.player.OwnedDragonIndex].CurrentClick = i;
		}
        else
        {
			CurrentGPO = i;
			DataManager.player.DragonsOwned[DataManager.player.OwnedDragonIndex].CurrentGPO = i;
		}
	}

	IEnumerator loadstartupitems()
    {
		yield return new WaitForSeconds(.2f);
        // An OwnedDragonIndex of -1 leaves no dragon to index, so nothing is loaded.
        if (DataManager.player.OwnedDragonIndex > -1)
        {
			loadNewPanelObjects(DataManager.player.DragonsOwned[DataManager.player.OwnedDragonIndex].Phase, false);
		}
	}
	
	/// <summary>
	/// Fills PanelGrid for a phase over several frames. When started right after KillAllChildren,
	/// killing is already true, because that coroutine sets it before its first yield. In that case
	/// this waits one frame, by which time the end-of-frame pooling has finished; the flag is not
	/// checked again.
	/// </summary>
	IEnumerator runPanelUpdate(DragonPhase phase)
	{
		if (killing)
			yield return null;

		DataManager.player.isCapped = false;
		UITable.xlocked = false;
		if(titleLabel != null)
			titleLabel.text = dragon.Name;
		isloading = true;

		EventManager.ui_ShowContentCam(false);

		// Counters come from the owned dragon's record and override the zeroes set by
		// loadNewPanelObjects.
		int clk = DataManager.player.DragonsOwned[DataManager.player.OwnedDragonIndex].CurrentClick;
		int cgp = DataManager.player.DragonsOwned[DataManager.player.OwnedDragonIndex].CurrentGPO;
		
		CurrentClick = clk;
		CurrentGPO = cgp;

		yield return new WaitForEndOfFrame();

		int phaseValue = determinePhaseValue(phase);

		if (all_items.Count > 0)
		{
			int nullcount = 0;
			for (int i = 0; i < all_items.Count; i++)
			{
				nullcount++;
				if (phaseIncluded(all_items[i].DPhase, phase))
				{
					
					GameObject item = null;

					// Row kind by type: Special uses the special pool, any other non-Normal type
					// uses the click/GPO pool, and Normal uses the standard pool. An empty pool
					// falls back to a new child of PanelGrid.
					if (all_items[i].UType == UpgradeType.Special)
                    {
						if (spclist.Count > 0)
						{
							item = spclist[0];
							item.layer = this.listSpecialItem.layer;
							item.transform.parent = PanelGrid.transform;
							item.transform.localPosition = Vector3.zero;
							item.transform.localScale = new Vector3(1f, 1f, 1f);
							spclist.RemoveAt(0);
						}
						else
						{
							item = NGUITools.AddChild(PanelGrid, listSpecialItem);
						}
					}
					else if (all_items[i].UType != UpgradeType.Normal)
                    {
						if (clicklist.Count > 0)
						{
							item = clicklist[0];
							item.layer = this.listClickGPO.layer;
							item.transform.parent = PanelGrid.transform;
							item.transform.localPosition = Vector3.zero;
							item.transform.localScale = new Vector3(1f, 1f, 1f);
							clicklist.RemoveAt(0);
						}
						else
						{
							item = NGUITools.AddChild(PanelGrid, listClickGPO);
						}
					}
					else
                    {
						if (upgradelist.Count > 0)
						{
							item = upgradelist[0];
							item.layer = this.listSpecialItem.layer;
							item.transform.parent = PanelGrid.transform;
							item.transform.localPosition = Vector3.zero;
							item.transform.localScale = new Vector3(1f, 1f, 1f);
							upgradelist.RemoveAt(0);
						}
						else
						{
							item = NGUITools.AddChild(PanelGrid, listitem);
						}
					}

					UISprite GOSprite = item.GetComponent<UISprite>();
					UpgradeListItem listItem = item.GetComponent<UpgradeListItem>();
					
					

					listItem.SetItemData(all_items[i]);

					item.transform.localPosition = new Vector3(0, item.transform.localPosition.y, item.transform.localPosition.z);
					item.SetActive(true);

					// nullcount counts every item examined, included or not. A frame is yielded
					// only when it equals exactly 10 on an included item, after which it restarts
					// from 0.
					if (nullcount == 10)
                    {
						nullcount = 0;
						yield return null;
                    }
				}



			}

			// Reset is sent for every loaded ID, including items filtered out by phase.
			for (int i = 0; i < all_items.Count; i++)
			{
				EventManager.gp_ResetOBJ(all_items[i].ID);
			}

			// Spacers go after all upgrade rows and are added only when all_items is non-empty.
			for(int i=0; i< BlankItemCount; i++)
            {
				GameObject item = null;
				if (blanklist.Count > 0)
				{
					item = blanklist[0];
					item.layer = this.blankItem.layer;
					item.transform.parent = PanelGrid.transform;
					item.transform.localPosition = Vector3.zero;
					item.transform.localScale = new Vector3(1f, 1f, 1f);
					blanklist.RemoveAt(0);
				}
				else
				{
					item = NGUITools.AddChild(PanelGrid, blankItem);
				}
				item.transform.localPosition = new Vector3(0, item.transform.localPosition.y, item.transform.localPosition.z);
				item.SetActive(true);

			}

		}

		yield return null;
		// UITable.xlocked stays false for the whole fill and returns to true one frame after the
		// last row is placed.
		UITable.xlocked = true;
		isloading = false;
		
		yield return null;
		
		PanelGrid.BroadcastMessage("UpdateAnchors");


		EventManager.CameraPop();
		// The load screen is dismissed only after the first completed fill.
		if (!firstloaded)
        {
			firstloaded = true;
			EventManager.ui_DisableLoadScreen();
		}

		// Runs after UpdateAnchors and forces every child, pooled or newly created, back to x = 0.
		for (int i = 0; i < PanelGrid.transform.childCount; i++)
		{
			PanelGrid.transform.GetChild(i).localPosition = new
				Vector3(0, PanelGrid.transform.GetChild(i).localPosition.y,
				PanelGrid.transform.GetChild(i).localPosition.z);
		}



		yield return null;
		EventManager.ui_ShowContentCam(true);

	}

	/// <summary>
	/// Maps Locked, Egg, EggCrack, Young, Adult and Ultimate to 0 through 5; any other value maps
	/// to 0.
	/// </summary>
	int determinePhaseValue(DragonPhase phase)
	{
		switch (phase)
		{
			case DragonPhase.Locked:
				return 0;
			case DragonPhase.Egg:
				return 1;
			case DragonPhase.EggCrack:
				return 2;
			case DragonPhase.Young:
				return 3;
			case DragonPhase.Adult:
				return 4;
			case DragonPhase.Ultimate:
				return 5;

			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Up to Young, only an exact phase match counts. Adult also accepts Young, and Ultimate
	/// accepts Young, Adult and Ultimate, so an Egg upgrade never shows for an Ultimate dragon.
	/// </summary>
	bool phaseIncluded(DragonPhase checkPhase, DragonPhase phase)
	{
		switch (phase)
		{
			case DragonPhase.Locked:
				return checkPhase == DragonPhase.Locked;
			case DragonPhase.Egg:
				return checkPhase == DragonPhase.Egg;
			case DragonPhase.EggCrack:
				return checkPhase == DragonPhase.EggCrack;
			case DragonPhase.Young:
				return checkPhase == DragonPhase.Young;
			case DragonPhase.Adult:
				return checkPhase == DragonPhase.Young
					|| checkPhase == DragonPhase.Adult;
			case DragonPhase.Ultimate:
				return checkPhase == DragonPhase.Young
					|| checkPhase == DragonPhase.Adult
					|| checkPhase == DragonPhase.Ultimate;
			default:
				return false;
		}
	}
	void ResetPosition()
    {
		PanelGrid.GetComponent<UITable>().Reposition();
	}

	/// <summary>
	/// Passing true includes inactive descendants; go itself is changed too, since its own
	/// Transform is among the results.
	/// </summary>
	public void SetLayerRecursively(GameObject go, int layerNumber)
	{
		foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
		{
			trans.gameObject.layer = layerNumber;
		}
	}

	/// <summary>
	/// Returns every row under PanelGrid to its pool. It resets each matched row's data to its
	/// prefab's item and deactivates every child, including ones whose names match no prefix.
	/// Reparenting happens only after that loop, because moving children out of PanelGrid inside it
	/// would shift the indices being walked.
	/// </summary>
	IEnumerator KillAllChildren()
    {
		killing = true;
		yield return new WaitForEndOfFrame();
		List<GameObject> clist = new List<GameObject>();
		List<GameObject> ulist = new List<GameObject>();
		List<GameObject> slist = new List<GameObject>();
		List<GameObject> blist = new List<GameObject>();

		for (int i = 0; i < PanelGrid.transform.childCount; i++)
        {

			if (PanelGrid.transform.GetChild(i).gameObject.name.Contains("ClickGPO-"))
            {
				PanelGrid.transform.GetChild(i).gameObject.GetComponent<UpgradeListItem>().SetItemData(listClickGPO.GetComponent<UpgradeListItem>().item);
				clist.Add(PanelGrid.transform.GetChild(i).gameObject);
			}

			if (PanelGrid.transform.GetChild(i).gameObject.name.Contains("ListItem-"))
			{
				PanelGrid.transform.GetChild(i).gameObject.GetComponent<UpgradeListItem>().SetItemData(listitem.GetComponent<UpgradeListItem>().item);
				ulist.Add(PanelGrid.transform.GetChild(i).gameObject);
			}

			if (PanelGrid.transform.GetChild(i).gameObject.name.Contains("Specials-"))
			{
				PanelGrid.transform.GetChild(i).gameObject.GetComponent<UpgradeListItem>().SetItemData(listSpecialItem.GetComponent<UpgradeListItem>().item);
				slist.Add(PanelGrid.transform.GetChild(i).gameObject);
			}

			// Blanks are matched case-insensitively and are given no item data.
			if (PanelGrid.transform.GetChild(i).gameObject.name.ToLower().Contains("blank"))
			{

				blist.Add(PanelGrid.transform.GetChild(i).gameObject);
			}

			PanelGrid.transform.GetChild(i).gameObject.SetActive(false);



		}



		for(int i = 0; i< clist.Count; i++)
        {
			clist[i].transform.parent = ClickHolder.transform;
			clist[i].transform.localPosition = Vector3.zero;
			clicklist.Add(clist[i]);
        }
		for (int i = 0; i < ulist.Count; i++)
		{
			ulist[i].transform.parent = UpgradeHolder.transform;
			ulist[i].transform.localPosition = Vector3.zero;
			upgradelist.Add(ulist[i]);
		}
		for (int i = 0; i < slist.Count; i++)
		{
			slist[i].transform.parent = SpcHolder.transform;
			slist[i].transform.localPosition = Vector3.zero;
			spclist.Add(slist[i]);
		}
		for (int i = 0; i < blist.Count; i++)
		{
			blist[i].transform.parent = BlankHolder.transform;
			blist[i].transform.localPosition = Vector3.zero;
			blanklist.Add(blist[i]);
		}

		killing = false;



	}

	/// <summary>
	/// Locked only clears the grid and restores the title. For any other phase, dragon is refreshed
	/// before getUpgradesFromPlayer reads its DType, and the clear is started before the fill.
	/// Passing append as false zeroes the counters, which runPanelUpdate then reloads from the
	/// dragon record.
	/// </summary>
	void loadNewPanelObjects(DragonPhase phase, bool append)
    {
		if (phase == DragonPhase.Locked)
        {
			StartCoroutine("KillAllChildren");

			if (titleLabel != null)
				titleLabel.text = dragon.Name;

			return;
        }
		if (!append)
        {
			CurrentGPO = 0;
			CurrentClick = 0;
		}
		
		dragon = DataManager.player.DragonsOwned[DataManager.player.OwnedDragonIndex];
		StartCoroutine("KillAllChildren");
		DataManager.UpdateCoreEvent();
		all_items = getUpgradesFromPlayer();
		StartCoroutine("runPanelUpdate", phase);
	}

	/// <summary>
	/// Re-enables PanelGrid half a second after starting.
	/// </summary>
	IEnumerator MenuHack()
	{
		yield return new WaitForSeconds(0.5f);
		PanelGrid.SetActive(true);
	}

	/// <summary>
	/// Looks the dragon up by CurrentDragon, whereas loadNewPanelObjects reads the dragon at
	/// OwnedDragonIndex.
	/// </summary>
	void onTransitionComplete()
	{
		dragon = DataManager.player.ReturnOwnedDragon(DataManager.player.CurrentDragon);
		loadNewPanelObjects(DataManager.player.ReturnOwnedDragon(DataManager.player.CurrentDragon).Phase, false);
		
	}
	
	/// <summary>
	/// Runs once per entry in upgradeTypes. Each pass asks for the same dragon's upgrades and keeps
	/// only those not yet collected, so each definition appears once. An empty upgradeTypes yields
	/// an empty list, which skips both the rows and the spacers in runPanelUpdate.
	/// </summary>
	List<UpgradeDefinition> getUpgradesFromPlayer()
	{

		List<UpgradeDefinition> items = new List<UpgradeDefinition>();

		for (int i = 0; i < upgradeTypes.Count; i++)
		{
			List<UpgradeDefinition> result = player.ReturnAllUpgrades(dragon.DType, true).FindAll(x => !items.Contains(x));

			if (result.Count > 0)
			{
				items.AddRange(result);

			}

		}

		return items;
	}

	/// <summary>
	/// Shared by all instances; true from the start of a fill until all rows are placed.
	/// </summary>
	public static bool isloading = false;
}
