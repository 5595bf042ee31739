/*
 * Snapshots the player's saveable state in one constructor. It stores the position as three
 * floats, and bait and fish items keyed by inventory id. It also stores each dialog character's
 * stage and mission keyed by character name, and each active mission converted to MissionSaveData.
 * PlayerPos rebuilds a Vector3 from the stored components.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerSaveData
{
    public Dictionary<int, float> baitItens;
    public Dictionary<int, FishSaveData> fishItens;
    public Dictionary<string, DialogCharacterSaveData> characterDialogState;

    public bool hasPlayedTutorial;

    public List<MissionSaveData> activeMissions;

    public Vector3SaveData playerPos;

    public Vector3 PlayerPos
    {
        get
        {
            return new Vector3(playerPos.x, playerPos.y, playerPos.z);
        }
    }

    public PlayerSaveData(Vector3 playerPos, FishInventory inventory, List<Mission> activeMissions, DialogCharacter[] dialogCharacters)
    {
        this.playerPos = new Vector3SaveData(playerPos);

        this.baitItens = new Dictionary<int, float>();
        this.fishItens = new Dictionary<int, FishSaveData>();
        this.characterDialogState = new Dictionary<string, DialogCharacterSaveData>();

        this.activeMissions = new List<MissionSaveData>();


        foreach (var bait in inventory.BaitItens.Values)
        {
            // Bait keeps only its inventory id and GetValue result.
            this.baitItens.Add(bait.inventoryId, bait.GetValue());
        }

        foreach (var fish in inventory.FishItens.Values)
        {
            this.fishItens.Add(fish.inventoryId, new FishSaveData(fish.GetValue(), fish.isFromTournament, fish.prop.propId));
        }

        foreach (var item in dialogCharacters)
        {
            // Dictionary.Add throws on a repeated key, so every dialog character must have a
            // distinct name.
            characterDialogState.Add(item.CharacterProperties.characterName,
                new DialogCharacterSaveData(item.CurDialogStage, item.CurMission));
        }

        foreach (var item in activeMissions)
        {
            this.activeMissions.Add(new MissionSaveData(item.MissionP.propId, item.MissionState, item.InventoryIds, item.RequiredItens));
        }
    }
}
