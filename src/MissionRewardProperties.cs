/*
 * Editor-creatable asset that only records which kind of mission reward it is.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/MissionReward", order = 5)]
public class MissionRewardProperties : ScriptableObject
{
    [SerializeField] public MissionRewardEnum type;
}
