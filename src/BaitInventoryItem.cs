/*
 * Wraps bait properties as an inventory item, copying baitName into the shared propName.
 */
using UnityEngine;
[System.Serializable]
public class BaitInventoryItem : InventoryItem
{

    public BaitInventoryItem(BaitProperties prop, int inventoryId) : base(prop, inventoryId)
    {
        this.prop.propName = prop.baitName;
    }
}
