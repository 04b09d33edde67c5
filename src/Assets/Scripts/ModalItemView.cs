/*
 * Fills an item detail modal from the static CurrentItem, which a caller sets before the view is
 * enabled. Each enable copies the item into itemView and writes its name, description and a
 * one-line stats summary.
 */
using UnityEngine;

public class ModalItemView : MonoBehaviour {
	
	public static StatsUpgradeIcon CurrentItem;
	
	public UILabel labelName;
	public UILabel labelDesc;
	public UILabel labelStats;
	
	public StatsUpgradeIcon itemView;
	
	/// <summary>
	/// Runs on every enable, so a reopened modal shows whichever item is current; nothing is
	/// written if CurrentItem is null.
	/// </summary>
	void OnEnable () {

		if(CurrentItem != null)
		{
			showItemData();
		}
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void showItemData()
	{
		Dragons.Definitions.UpgradeDefinition itemD			=	CurrentItem.itemData.uDefinition;
		itemView.SetItemData(CurrentItem.itemData);
		labelName.text										=	itemView.itemData.Name;
		labelDesc.text										=	itemView.itemData.uDefinition.Description;
		labelStats.text										=	GetStatsText(itemD);
	}
		
	/// <summary>
	/// Picks one stats line by upgrade type. Special uses "x" or "+" depending on UseMultiplier,
	/// Click always uses "+", and GPO is shown as a percent (0.05 becomes 5 before formatting). Any
	/// other type shows GPS when it is positive; otherwise the result is an empty string.
	/// </summary>
	string GetStatsText(Dragons.Definitions.UpgradeDefinition item)
	{
		string retStr					=	string.Empty;
		string amountStr				=	item.UseMultiplier						? "x" : "+";
		
		
		if(itemView.itemData.uDefinition.UType	==  Dragons.Definitions.UpgradeType.Special)
		{
			retStr = amountStr + UIManager.FormatLargeNumber(item.SpecialUpgradeAmount, true) + " Upgrade";
		}
		else if (item.UType  == 	Dragons.Definitions.UpgradeType.Click)
		{
			retStr		= "+" + UIManager.FormatLargeNumber(item.SpecialUpgradeAmount, true) + " gems per click.";
		}
		else if (item.UType == 	Dragons.Definitions.UpgradeType.GPO)
			{
				retStr		= "+" + UIManager.FormatLargeNumber(item.GPO * 100, true) + "% offline gems.";
			}
			else if (item.GPS > 0)
			{
				retStr              = "+ " + UIManager.FormatLargeNumber(item.GPS, true) + "GPS";
			}
		
		return retStr;
	}
}
