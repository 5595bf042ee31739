/*
 * Bait asset made from the Create menu, extending inventory props with a name, per-rarity integer
 * rows edited in the inspector, a rarity with an increase step, and an infinite flag.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Bait", order = 4)]
public class BaitProperties : InventoryProp
{
    [Header("Bait properties")]
    [SerializeField] public string baitName;
    [SerializeField] public List<DictionaryEditorInput<RarityEnum, int>> rarities;
    [SerializeField] public RarityEnum chanceIncreases;
    [SerializeField] public int increaseStep;
    [SerializeField] public bool infinite;
}
