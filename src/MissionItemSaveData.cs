/*
 * Saves a required mission item as its property id plus the same inventory id list reference the
 * item holds.
 */
using System.Collections.Generic;

[System.Serializable]
public class MissionItemSaveData
{
    public int propId;
    public List<int> inventoryIds;

    public MissionItemSaveData(MissionItem requiredItem)
    {
        inventoryIds = requiredItem.InventoryIds;
        propId = requiredItem.MissionItemPropertie.propId;
    }
}
