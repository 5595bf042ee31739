/*
 * Builds a Mission for each serialized MissionProperties, indexes it by requesting character and
 * by propId, and tracks which missions are active. Each fish added to the inventory is matched
 * against the required items of the active missions; a match records the inventory id and checks
 * whether the mission can now be completed. Removed items are detached again. Saved data restores
 * active missions, their state and their ids by looking up propId in missionList, which
 * LoadMissions fills earlier in the same Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MissionController : MonoBehaviour
{
    [SerializeField]
    private MissionProperties[] missions;
    [SerializeField]
    private CharacterProperties[] characters;

    /// <summary>
    /// Each character's missions are kept in the order of the missions array. The curMission
    /// argument of GetMission is an index into this list.
    /// </summary>
    private Dictionary<CharacterProperties, List<Mission>> missionDictionary;

    /// <summary>
    /// Keyed by propId. A repeated propId makes Dictionary.Add in LoadMissions throw.
    /// </summary>
    private Dictionary<int, Mission> missionList;
    private List<Mission> activeMissions;
    public Dictionary<int, Mission> MissionList => missionList;
    public List<Mission> ActiveMissions => activeMissions;

    private void Start()
    {
        activeMissions = new List<Mission>();
        missionDictionary = new Dictionary<CharacterProperties, List<Mission>>();
        missionList = new Dictionary<int, Mission>();

        LoadMissions();

        GameEvents.Cur.onInventoryFishAdded += (FishInventoryItem fishInventoryItem) =>
        {
            activeMissions.ForEach((Mission mission) =>
            {
                foreach (MissionItem item in mission.RequiredItens.Values)
                {
                    // All three conditions must hold: the same type name, a size of at least
                    // minSize, and an item still short of its quantity. Example: with quantity 3
                    // and CurQuantity 3, the item takes no more fish.
                    if (item.MissionItemPropertie.fishType.propName == fishInventoryItem.prop.propName && item.MissionItemPropertie.minSize <= fishInventoryItem.curSize && item.CurQuantity < item.MissionItemPropertie.quantity)
                    {
                        mission.AddInventoryId(fishInventoryItem.inventoryId, item);
                        CheckMissionCanBeCompleted(mission, item);
                    }
                }
            });
        };

        // Each removed item is detached from each active mission that holds it, and that mission
        // is reactivated, which drops a CanBeCompleted state back.
        GameEvents.Cur.onInventoryItensRemoved += (InventoryTypeEnum inventoryType, List<InventoryItem> removedItens) =>
        {
            removedItens.ForEach((InventoryItem removedItem) =>
            {
                activeMissions.ForEach((Mission mission) =>
                {
                    foreach (MissionItem item in mission.RequiredItens.Values)
                    {
                        if (item.MissionItemPropertie.fishType == removedItem.prop && item.Contains(removedItem.inventoryId))
                        {
                            mission.RemoveInventoryId(removedItem.inventoryId);
                            mission.Activate();
                            // This return ends only the lambda for the current mission, so the
                            // same removed item is still checked against the other active
                            // missions.
                            return;
                        }
                    }
                });
            });
        };

        GameEvents.Cur.onPlayerDataLoaded += (PlayerSaveData data) =>
        {
            if (data.activeMissions == null)
            {
                return;
            }
            foreach (MissionSaveData missionSaveData in data.activeMissions)
            {
                // Saved ids that match no configured mission are skipped with a warning.
                if (!missionList.ContainsKey(missionSaveData.propId))
                {
                    Debug.LogWarning("Saved mission not loaded");
                    continue;
                }
                activeMissions.Add(missionList[missionSaveData.propId]);
                missionList[missionSaveData.propId].SetMissionState(missionSaveData.missionState);
                missionList[missionSaveData.propId].SetInventoryIds(missionSaveData.inventoryIds);
                // Each saved required item gets its own inventory ids back, keyed by its propId.
                missionSaveData.requiredItens.ForEach((MissionItemSaveData requiredItemSaveData) => { missionList[missionSaveData.propId].SetRequiredItemIds(requiredItemSaveData.propId, requiredItemSaveData.inventoryIds); });
            }
        };
    }

    private void LoadMissions()
    {
        Debug.Log("Loading characters");
        foreach (CharacterProperties characterProperties in characters)
        {
            List<Mission> characterMissions = new List<Mission>();
            missionDictionary.Add(characterProperties, characterMissions);

            Debug.Log("Loaded character: " + characterProperties.characterName);
        }

        Debug.Log("Loading missions");
        foreach (MissionProperties missionProperties in missions)
        {
            Mission mission = new Mission(missionProperties);
            // requestFrom must be listed in the characters array, or this indexer throws
            // KeyNotFoundException.
            missionDictionary[missionProperties.requestFrom].Add(mission);
            missionList.Add(missionProperties.propId, mission);

            Debug.Log("Loaded mission: " + missionProperties.missionName);
        }
    }

    public Mission GetMission(CharacterProperties characterProperties, int curMission)
    {
        // Example: a character with two missions has valid indexes 0 and 1. curMission 2 gives 2 <
        // 3, which logs the error.
        if (missionDictionary[characterProperties].Count < (curMission + 1))
        {
            Debug.LogError("Character mission not assigned, missions for character: " + missionDictionary[characterProperties].Count + " curMission: " + curMission);
        }
        return missionDictionary[characterProperties][curMission];
    }

    public MissionProperties GetCurrentMissionForCharacter(CharacterProperties characterProperties, int curMission)
    {
        return GetMission(characterProperties, curMission).MissionP;
    }

    public void CompleteMissionForCharacter(CharacterProperties characterProperties, int curMission)
    {
        Mission mission = GetMission(characterProperties, curMission);
        mission.Complete();
        // A completed mission is no longer active, so later catches and removals leave it alone.
        activeMissions.Remove(mission);
        // Listeners receive the mission's collected inventory ids and its reward array.
        GameEvents.Cur.OnMissionCompleted(mission.InventoryIds, mission.MissionP.reward, mission.MissionP);
    }

    public void ActivateMission(CharacterProperties characterProperties, int curMission)
    {
        Mission mission = GetMission(characterProperties, curMission);
        mission.Activate();
        GameEvents.Cur.OnMissionStarted(mission.MissionP);
        // The mission is added after the start event, so handlers of that event do not yet see it
        // in ActiveMissions.
        activeMissions.Add(mission);
    }

    public void CheckMissionCanBeCompleted(Mission mission, MissionItem missionItem)
    {
        // Uses equality, so it only fires on the catch that reaches the exact quantity, and only
        // once every other required item has its quantity too.
        if (missionItem.CurQuantity == missionItem.MissionItemPropertie.quantity && mission.RequiredItens.Values.All(item => item.CurQuantity >= item.MissionItemPropertie.quantity))
        {
            mission.CanBeCompleted();
        }
    }
}
