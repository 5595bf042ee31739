/*
 * Runtime state for one mission asset: its state plus the inventory ids assigned to it, kept both
 * as a flat list and per required item in MissionItem objects keyed by prop id. Activate,
 * CanBeCompleted and Complete each set the state and raise a mission-state event, while
 * SetMissionState, SetInventoryIds and SetRequiredItemIds change values without raising anything.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class will be use on UI or in game functions, this is a presentation for the Mission
/// Properties is the asset that you see, the other are dynamic on load of the scene
/// </summary>
public class Mission
{
    MissionProperties missionP;
    
    /// <summary>
    /// Keyed by each required item's propId; two required entries with the same propId make
    /// Dictionary.Add in the constructor throw.
    /// </summary>
    Dictionary<int, MissionItem> requiredItens;

    MissionState missionState;

    List<int> inventoryIds;

    public MissionProperties MissionP { get => missionP; }
    public Dictionary<int, MissionItem> RequiredItens { get => requiredItens; }
    public MissionState MissionState { get => missionState; }
    public List<int> InventoryIds { get => inventoryIds; }

    public Mission(MissionProperties missionP)
    {
        this.missionP = missionP;
        missionState = MissionState.Inactive;
        requiredItens = new Dictionary<int, MissionItem>();
        inventoryIds = new List<int>();
        foreach (var required in missionP.requiredItens)
        {
            requiredItens.Add(required.propId, new MissionItem(required));
        }
    }

    public Mission(MissionProperties missionP, MissionState missionState)
    {
        this.missionP = missionP;
        this.missionState = missionState;
    }

    /// <summary>
    /// Adds the id to both the mission list and the given item; the item is not checked against
    /// requiredItens.
    /// </summary>
    public void AddInventoryId(int newId, MissionItem missionItem)
    {
        inventoryIds.Add(newId);
        missionItem.AddItem(newId);
    }

    /// <summary>
    /// Removes the id once from the mission list and from every required item that holds it.
    /// </summary>
    public void RemoveInventoryId(int inventoryId)
    {
        inventoryIds.Remove(inventoryId);
        foreach (MissionItem item in requiredItens.Values)
        {
            if (item.Contains(inventoryId))
            {
                item.RemoveItem(inventoryId);
            }
        }
    }

    public void Complete()
    {
        missionState = MissionState.Completed;
        GameEvents.Cur.OnMissionStateChange(missionP, missionState);
    }

    public void CanBeCompleted()
    {
        missionState = MissionState.CanBeCompleted;
        GameEvents.Cur.OnMissionStateChange(missionP, missionState);
    }

    public void Activate()
    {
        missionState = MissionState.Active;
        GameEvents.Cur.OnMissionStateChange(missionP, missionState);
    }

    public void SetMissionState(MissionState missionState)
    {
        this.missionState = missionState;
    }

    public void SetInventoryIds(List<int> inventoryIds)
    {
        // Keeps the given list itself, so later changes the caller makes to it show here.
        this.inventoryIds = inventoryIds;
    }

    public void SetRequiredItemIds(int requiredItemPropId, List<int> inventoryIds)
    {
        // Throws KeyNotFoundException for an unknown prop id, and appends to the item's ids rather
        // than replacing them.
        requiredItens[requiredItemPropId].SetItens(inventoryIds);
    }
}
