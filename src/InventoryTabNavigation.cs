/*
 * Cycles through the inventory tab buttons when GameEvents reports a tab-change direction,
 * selecting and clicking the next button with wrap-around. The current tab comes from SetSelected,
 * which InventoryTabNavigationItem calls on selection. Changes are accepted only while the
 * inventory is open in check state, and the tab bar is shown only in that state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InventoryTabNavigation : MonoBehaviour
{
    [SerializeField] List<Button> buttons;
    [SerializeField] GameObject container;
    int selectedButton = 0;
    bool canUseInventory;
    bool canChangeTab;

    void Start()
    {
        canChangeTab = true;
        GameEvents.Cur.onInventoryTabChange += (direction) =>
        {
            // Ignores requests with no buttons, a closed inventory, or a state other than check.
            if (buttons.Count == 0 || !canUseInventory || !canChangeTab) return;
            int nextButton = selectedButton;
            // Only -1 and 1 move; any other value re-selects and clicks the current tab. With
            // three buttons, -1 from 0 wraps to 2 and 1 from 2 wraps to 0.
            switch (direction)
            {
                case (-1):
                    --nextButton;
                    if (nextButton < 0)
                    {
                        nextButton = buttons.Count - 1;
                    }
                    break;
                case (1):
                    ++nextButton;
                    if (nextButton > buttons.Count - 1)
                    {
                        nextButton = 0;
                    }
                    break;
            }
            Button button = buttons[nextButton];
            button.Select();
            button.onClick.Invoke();
        };
        GameEvents.Cur.onInventoryOpened += (q, p, inventoryStateEnum, e) =>
        {
            canUseInventory = true;
            canChangeTab = inventoryStateEnum == InventoryStateEnum.Check;
            container.SetActive(inventoryStateEnum == InventoryStateEnum.Check);
        };
        GameEvents.Cur.onInventoryClosed += () => { canUseInventory = false; };
    }

    public void SetSelected(Button button)
    {
        // IndexOf gives -1 for a button that is not in the list.
        selectedButton = buttons.IndexOf(button);
    }
}
