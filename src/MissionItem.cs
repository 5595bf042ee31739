/*
 * Tracks which inventory ids fill one required item of a mission; CurQuantity is the number of ids
 * held, duplicates included.
 */
using System.Collections.Generic;

public class MissionItem
{
    MissionItemProperties missionItemP;
    List<int> inventoryIds;

    public int CurQuantity { get => inventoryIds.Count; }
    public List<int> InventoryIds { get => inventoryIds; }
    public MissionItemProperties MissionItemPropertie { get => missionItemP; }

    public MissionItem(MissionItemProperties missionItemP)
    {
        this.missionItemP = missionItemP;
        inventoryIds = new List<int>();
    }

    public void AddItem(int itemId)
    {
        inventoryIds.Add(itemId);
    }

    public void RemoveItem(int itemId)
    {
        // Removes only the first match; an absent id is ignored.
        inventoryIds.Remove(itemId);
    }

    public void SetItens(List<int> itensIds)
    {
        // Appends, so calling twice with the same list doubles the count.
        inventoryIds.AddRange(itensIds);
    }

    public bool Contains(int itemId)
    {
        return inventoryIds.Contains(itemId);
    }
}
