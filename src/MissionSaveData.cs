/*
 * Flattens a mission into serializable form: its property id, its state, its inventory id list,
 * and one MissionItemSaveData per required item.
 */
using System.Collections.Generic;

[System.Serializable]
public class MissionSaveData
{
    public int propId;
    public MissionState missionState;
    public List<int> inventoryIds;
    public List<MissionItemSaveData> requiredItens;

    public MissionSaveData(int propId, MissionState missionState, List<int> inventoryIds, Dictionary<int, MissionItem> requiredItens)
    {
        this.requiredItens = new List<MissionItemSaveData>();

        this.propId = propId;
        this.missionState = missionState;
        this.inventoryIds = inventoryIds;

        // Only the dictionary values are kept; their keys are dropped, and the list order follows
        // the dictionary's enumeration.
        foreach (var item in requiredItens.Values)
        {
            this.requiredItens.Add(new MissionItemSaveData(item));
        }
    }
}
