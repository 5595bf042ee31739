/*
 * Fills the name, description and value text for an item, either from onInventoryDescriptionChange
 * or from a direct call, and both paths ignore null. The value text is whatever the item's
 * GetValue returns, such as a fish's size or a bait's count.
 */
using TMPro;
using UnityEngine;
using static GameEvents;

public class InventoryDescriptionController : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI nameText;
    [SerializeField] TextMeshProUGUI descText;
    [SerializeField] TextMeshProUGUI sizeText;

    void Start()
    {
        GameEvents.Cur.onInventoryDescriptionChange += (InventoryItem fishInventoryItem) =>
        {
             if (fishInventoryItem == null) return;

             nameText.SetText(fishInventoryItem.prop.propName);
             descText.SetText(fishInventoryItem.prop.description);
             sizeText.SetText(fishInventoryItem.GetValue().ToString());
        };
    }

    public void SetDescription(InventoryItem fishInventoryItem)
    {
        if (fishInventoryItem == null) return;

        nameText.SetText(fishInventoryItem.prop.propName);
        descText.SetText(fishInventoryItem.prop.description);
        sizeText.SetText(fishInventoryItem.GetValue().ToString());
    }
}
