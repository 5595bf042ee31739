/*
 * Fish item whose caught size sets its displayed value, points and sell price, each scaled by
 * curSize over the species' reference size.
 */
using UnityEngine;
[System.Serializable]
public class FishInventoryItem : InventoryItem
{
    public float curSize;
    public FishProperties FishProp { get => (FishProperties)prop;}
    

    public FishInventoryItem(FishProperties prop, int inventoryId, float curSize, bool isFromTournament = false) : base(prop, inventoryId)
    {
        this.curSize = curSize;
        this.isFromTournament = isFromTournament;
        GetValue = () => { return this.curSize; };
        this.prop.value = curSize;
        this.prop.sprite = prop.sprite;
        value = GetPointValue();
    }

    public override int GetSellValue()
    {
        // For example, size 30 against a reference of 20 with base 5 sells for RoundToInt(1.5 × 5
        // × 10) = 75.
        return Mathf.RoundToInt(curSize / FishProp.size * prop.baseSellValue * 10);
    }

    public override int GetPointValue()
    {
        return Mathf.RoundToInt(curSize / FishProp.size * prop.basePointValue);
    }
}
