/*
 * Base entry pairing a shared prop asset with an inventory id. Creators fill in value and
 * GetValue, and the sell and point values default to the rounded base values.
 */
using System;
using UnityEngine;

[System.Serializable]
public class InventoryItem
{
    public InventoryProp prop;
    public int inventoryId;
    public float value;
    public bool isFromTournament;

    public Func<float> GetValue;

    public InventoryItem(InventoryProp prop, int inventoryId)
    {
        this.prop = prop;
        this.inventoryId = inventoryId;   
    }

    public virtual int GetSellValue()
    {
        return Mathf.RoundToInt(prop.baseSellValue);
    }

    public virtual int GetPointValue()
    {
        return Mathf.RoundToInt(prop.basePointValue);
    }
}
