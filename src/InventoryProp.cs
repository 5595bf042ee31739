/*
 * Asset with the shared data an item points at: name, text, sprite, value, id, 3D prefab and base
 * prices. Items created from one asset share its fields and may overwrite them.
 */
using UnityEngine;

[System.Serializable]
public class InventoryProp : ScriptableObject
{
    [SerializeField] public string propName;
    [SerializeField] public string description;
    [SerializeField] public Sprite sprite;
    [SerializeField] public float value;
    [SerializeField] public int propId;
    [SerializeField] public GameObject prefab;
    [SerializeField] public int baseSellValue;
    [SerializeField] public int basePointValue;

   
}
