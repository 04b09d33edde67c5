/*
 * ItemIconData snapshots an UpgradeDefinition's display state, and StatsUpgradeIcon shows it as an
 * icon with a lock, a required-quantity label and a tint. SetItemData first resets the icon to
 * gray, then shows it as owned (white) or locked. A locked icon stays gray, and OnButtonClicked
 * treats gray as locked. Clicks that pass the checks hand this icon to ModalItemView and open the
 * detail screen.
 */
using UnityEngine;
using Dragons.Definitions;
using Dragons.Logic;

public class ItemIconData
{
	public int ID;
	public string Name;
	public bool Locked;
	public float ReqQty;
	public string IconName;
	public bool Owned;
	public UpgradeStatus UStatus;
	public UpgradeDefinition uDefinition;
	/// <summary>
	/// Logs and returns null for a null definition. ReqQty is the amount of the condition targeting
	/// this item within the upgrade named by AffectUpgradeID; if several match, the last one wins,
	/// and with no match it stays 0.
	/// </summary>
	public static ItemIconData Create(UpgradeDefinition u, System.Collections.Generic.List<UpgradeDefinition> list)
	{
		if (u != null)
		{
			ItemIconData i = new ItemIconData();
			i.Name = u.Name;
			i.ID = u.ID;
			i.IconName = u.Icon;
			i.Owned = u.QuantityOwned > 0;
			i.Locked = u.Locked;
			i.uDefinition = u;
			i.UStatus = u.UStatus;
			if (u.AffectUpgradeID > 0)
			{
				UpgradeDefinition unlock = list.Find(x => x.ID == u.AffectUpgradeID);
				if (unlock != null)
				{

					int count = unlock.Conditions.Count;
					if (count > 0)
					{
						for (int j = 0; j < count; j++)
						{
							if (unlock.Conditions[j].TargetItemID == i.ID)
							{
								i.ReqQty = unlock.Conditions[j].ConditionAmount;
							}
						}
					}
				}
			}

			return i;
		}
		else
		{
			EventManager.logErrors("ItemIconData:  Cannot create ItemIconData from Null UpgradeDefinition");
		}
		return null;
	}
    /// <summary>
    /// IconName and ReqQty are not recomputed here.
    /// </summary>
    public void UpdateItem()
    {
		ID = uDefinition.ID;
		Name = uDefinition.Name;
		Owned = uDefinition.QuantityOwned > 0;
		Debug.Log("Updating " + Name + " Owned? " + Owned + " " + uDefinition.QuantityOwned);
		Locked = uDefinition.Locked;
		UStatus = uDefinition.UStatus;

	}

}

public class StatsUpgradeIcon : MonoBehaviour {
	public GameObject Green;
	public GameObject Blocker;
	public GameObject Lock;
	public UILabel LabelQty;
	public string IconPrefix = "ItemIcon_";

	public ItemIconData itemData;
	public UI2DSprite spriteIcon;
	public UIButton button;
	public Color currentTint = Helper.ColorWhite;
	public ShopUpgrade shop;

	public void OnButtonClicked()
	{
		// Locked if unavailable, gray, or if its dorder is above the shop's counter for its type;
		// for example, a Click item with dorder 3 is locked while CurrentClick is 2.
		if (itemData.UStatus == UpgradeStatus.Unavailable || currentTint == Helper.ColorGray)
		{
			EventManager.NewsFlash("Item Locked");
		}
		else if (itemData.uDefinition.UType == UpgradeType.Click && shop.CurrentClick < itemData.uDefinition.dorder)
        {
			EventManager.NewsFlash("Item Locked");
		}
        else if (itemData.uDefinition.UType == UpgradeType.GPO && shop.CurrentGPO < itemData.uDefinition.dorder)
        {
			EventManager.NewsFlash("Item Locked");
		}
		else
		{
			ModalItemView.CurrentItem = this;
			Debug.Log(ModalItemView.CurrentItem.itemData.Name + " CLICKED!");
			EventManager.ui_ShowHideSingleUIScreen(UIScreens.ModalItemDetail, true, false);
		}
	}

	void OnEnable()
	{
		if (itemData != null)
		{

			if (itemData.uDefinition.QuantityOwned > 0)
				EnableItem();
			else
				ShowLocked();

			// An item with this exact name is hidden whenever the icon is enabled.
			if(itemData.Name == "Hatch Green Dragon!")
            {
				gameObject.SetActive(false);
            }
		}

	}
	/// <summary>
	/// Acts only for a matching id; hideAll runs first, so an item still unowned stays gray.
	/// </summary>
	void updateActive(int id, float cost)
	{
		if (itemData != null && itemData.ID == id)
		{
			hideAll();
			itemData.UpdateItem();
			if (itemData.uDefinition.QuantityOwned > 0)
				EnableItem();
			else
				ShowLocked();
			Debug.Log(itemData.Name + " Heard the Event");
		}
	}
	public void SetItemData(ItemIconData id)
	{
		hideAll();

		itemData = id;
		if (itemData.Owned)
			EnableItem();
		else
			ShowLocked();
	}

	void EnableItem()
	{
		Lock.SetActive(false);
		LabelQty.text = string.Empty;
		
		ShowIcon();
		Tint(Helper.ColorWhite);

	}
	void ShowLocked()
	{
		// A requirement above 1 shows the number in place of the lock, while 1 or 0 shows the
		// lock.
		if (itemData.ReqQty > 1)
		{
			LabelQty.text = itemData.ReqQty.ToString();
			Lock.SetActive(false);
		}
		else
		{
			LabelQty.text = string.Empty;
			Lock.SetActive(true);
		}
		Green.SetActive(false);

		ShowIcon();

	}
	void ShowIcon()
	{
		string iconstring = itemData.IconName;
		// Textures are set up lazily; if there is no key IconPrefix + IconName, the current sprite
		// is left unchanged.
		if (UpgradeListItem.IconTextures == null)
		{
			UpgradeListItem.setUpTextures();
		}
		if (UpgradeListItem.IconTextures != null)
		{
			if (UpgradeListItem.IconTextures.ContainsKey(IconPrefix + "" + iconstring))
			{
				spriteIcon.sprite2D = UpgradeListItem.IconTextures[IconPrefix + "" + iconstring];

			}

		}
	}


	void hideAll()
	{
		Green.SetActive(false);
		Tint(Helper.ColorGray);
		Lock.SetActive(false);
		LabelQty.text = string.Empty;
	}


	void Tint(Color c)
	{
		spriteIcon.color = c;
		LabelQty.color = c;
		Lock.GetComponent<UI2DSprite>().color = c;
		// White also turns the Green overlay green, while any other tint is applied to it as is;
		// currentTint records the choice for OnButtonClicked.
		if (c == Helper.ColorWhite)
			Green.GetComponent<UI2DSprite>().color = Helper.ColorGreen;
		else
			Green.GetComponent<UI2DSprite>().color = c;
		currentTint = c;
	}

	void SetButton(Sprite s)
	{
		// Both button setters do nothing when no button is assigned.
		if (button == null)
			return;
		button.pressedSprite2D = s;
		button.hoverSprite2D = s;
	}
	void SetButtonColor(Color c)
	{
		if (button == null)
			return;
		button.pressed = c;
		button.hover = c;
	}
	void _updateCostLabel(int id, float cost)
	{
		// Only switches to the owned look; an unowned item is left unchanged.
		if (id == itemData.ID)
		{
			if (itemData.uDefinition.QuantityOwned > 0)
			{
				EnableItem();
			}
		}
	}
}
