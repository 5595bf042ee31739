/*
 * Reports its button to the tab navigation whenever this object is selected, keeping the
 * navigation's current index in step with focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryTabNavigationItem : MonoBehaviour, ISelectHandler
{
    [SerializeField] Button button;
    [SerializeField] InventoryTabNavigation inventoryTabNavigation;

    public void OnSelect(BaseEventData eventData)
    {
        this.inventoryTabNavigation.SetSelected(button);
    }
}
