/*
 * Mission asset made from the Create menu listing the requester, required items (which Mission
 * keys by propId), dialog lines and rewards; each reward entry pairs a reward asset with a
 * quantity.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Mission", order = 3)]
public class MissionProperties : ScriptableObject
{
    [SerializeField] public int propId;
    [SerializeField] public string missionName;
    [SerializeField] public CharacterProperties requestFrom;
    [SerializeField] public MissionItemProperties[] requiredItens;
    [SerializeField] public DialogItem[] dialogs;
    [SerializeField] public MissionRewardItemProperties[] reward;
}

[System.Serializable]
public class MissionRewardItemProperties
{
    public MissionRewardProperties reward;
    public int quantity;
}
