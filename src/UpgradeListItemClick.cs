/*
 * Forwards clicks on this object to the UpgradeListItem on ItemParent, looked up on each enable;
 * clicks do nothing without it.
 */
using UnityEngine;

public class UpgradeListItemClick : MonoBehaviour
{
    public GameObject ItemParent;
    
    private UpgradeListItem _upgradeListItem;
	private void OnClick()
    {
        if (_upgradeListItem != null)
        {
            _upgradeListItem.OnItemClick();
        }

    }

    void OnEnable()
    {
        if (ItemParent != null)
        {
            _upgradeListItem = ItemParent.GetComponent<UpgradeListItem>();
        }
    }
}
