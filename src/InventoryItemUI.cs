/*
 * One row of the inventory or store list: SetInfo fills it from an inventory item for a type (fish
 * or bait) and a state (check, buy, sell) and rebinds its three buttons, after which clicks and
 * selection become GameEvents calls. In buy state a counter with add and remove buttons appears
 * while the row is selected, and each step reports one unit to the store. In sell state clicking a
 * fish toggles a marker and raises selected or unselected events; clicking bait outside buy state
 * asks to change bait.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryItemUI : MonoBehaviour, ISelectHandler
{
    [SerializeField] Button button;
    [SerializeField] Button addButton;
    [SerializeField] Button removeButton;
    [SerializeField] Image image;
    [SerializeField] Transform selectUniqueContainer;
    [SerializeField] Transform selectedImage;
    [SerializeField] Transform selectGroupContainer;
    [SerializeField] Transform selectGroupButtons;
    [SerializeField] TextMeshProUGUI selectGroupCountText;
    [SerializeField] TextMeshProUGUI itemName;
    [SerializeField] TextMeshProUGUI size;
    [SerializeField] RectTransform rectTransform;

    InventoryItem inventoryItem;
    InventoryTypeEnum inventoryTypeEnum;
    InventoryStateEnum inventoryStateEnum;
    bool isSelected;
    UnityAction onClickAction;
    UnityAction onAddAction;
    UnityAction onRemoveAction;
    /// <summary>
    /// Units this row has reported to the store since the last SetInfo; it never goes below 0.
    /// </summary>
    int curSelectCount;

    public Selectable Selectable { get => button; }

    /// <summary>
    /// Call before the row is shown and again whenever it is reused; it resets the counter and the
    /// selection marker so nothing carries over from the previous item.
    /// </summary>
    public void SetInfo(InventoryItem inventoryItem, InventoryTypeEnum inventoryTypeEnum, InventoryStateEnum inventoryStateEnum = InventoryStateEnum.Check)
    {
        curSelectCount = 0;
        selectGroupCountText.SetText(curSelectCount.ToString());
        this.inventoryItem = inventoryItem;
        this.inventoryStateEnum = inventoryStateEnum;
        isSelected = false;
        image.sprite = inventoryItem.prop.sprite;
        itemName.SetText(inventoryItem.prop.propName);
        switch (inventoryTypeEnum)
        {
            case InventoryTypeEnum.Fish:
                // Fish rows must hold a FishInventoryItem or this cast throws; type values other
                // than fish and bait leave the size text unchanged.
                size.SetText(((FishInventoryItem)inventoryItem).curSize.ToString());
                break;
            case InventoryTypeEnum.Bait:
                size.SetText("");
                break;
        }

        // The add and remove buttons start hidden and are shown only while the row is selected in
        // buy state.
        selectGroupButtons.gameObject.SetActive(false);
        selectUniqueContainer.gameObject.SetActive(true);
        switch (inventoryStateEnum)
        {
            case InventoryStateEnum.Buy:
                selectGroupContainer.gameObject.SetActive(true);
                break;
            case InventoryStateEnum.Sell:
                selectGroupContainer.gameObject.SetActive(false);
                break;
            case InventoryStateEnum.Check:
                selectGroupContainer.gameObject.SetActive(false);
                break;
        }

        // Each returned action is kept so the next SetInfo removes it before adding a new one,
        // leaving one listener per button.
        onClickAction = AddButtonListener(() =>
        {
            ToggleItem();
        }, button, onClickAction);
        onAddAction = AddButtonListener(() =>
        {
            AddCount();
        }, addButton, onAddAction);
        onRemoveAction = AddButtonListener(() =>
        {
            RemoveCount();
        }, removeButton, onRemoveAction);
        ResetButtonState();
        // Stored after the listeners are bound; ToggleItem reads it only when a later click
        // arrives.
        this.inventoryTypeEnum = inventoryTypeEnum;
    }

    /// <summary>
    /// Removes the previously stored listener if there is one, then adds the new one and returns it
    /// for the caller to keep; a null reference just adds.
    /// </summary>
    public UnityAction AddButtonListener(UnityAction newAction, Button button, UnityAction actionReference)
    {
        if (actionReference != null)
        {
            button.onClick.RemoveListener(actionReference);
        }

        button.onClick.AddListener(newAction);
        return newAction;
    }

    public void SetNavigation(Selectable up, Selectable down, Selectable left = null, Selectable right = null)
    {
        // Up and down are always replaced; left and right are written only in check state,
        // otherwise the button keeps the left and right it already had.
        Navigation _navigation = button.navigation;
        _navigation.selectOnUp = up;
        _navigation.selectOnDown = down;
        if (inventoryStateEnum == InventoryStateEnum.Check)
        {
            _navigation.selectOnLeft = left;
            _navigation.selectOnRight = right;
        }
        button.navigation = _navigation;
    }

    public void SetSelected()
    {
        // Selects the button from code and shows the item description; in buy state it also
        // reveals the add and remove buttons.
        button.Select();
        GameEvents.Cur.OnInventoryDescriptionChange(inventoryItem);
        if (inventoryStateEnum == InventoryStateEnum.Buy)
        {
            selectGroupButtons.gameObject.SetActive(true);
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        // Runs when the event system selects this object; besides the description it reports this
        // row's RectTransform to listeners.
        GameEvents.Cur.OnInventoryUIItemSelected(rectTransform, this);
        GameEvents.Cur.OnInventoryDescriptionChange(inventoryItem);
        if (inventoryStateEnum == InventoryStateEnum.Buy)
        {
            selectGroupButtons.gameObject.SetActive(true);
        }
    }

    public void OnUnselect()
    {
        // Hides the buy-state add and remove buttons that OnSelect and SetSelected show.
        if (inventoryStateEnum == InventoryStateEnum.Buy)
        {
            selectGroupButtons.gameObject.SetActive(false);
        }
    }

    void Unselect()
    {
        EventSystem.current.SetSelectedGameObject(null);
    }

    void ToggleItem()
    {
        // Fish rows react only in sell state, by toggling selection; bait rows add one unit in buy
        // state and otherwise request a bait change, so bait rows must hold a BaitProperties prop
        // for the cast.
        switch (inventoryTypeEnum)
        {
            case InventoryTypeEnum.Fish:
                if (inventoryStateEnum == InventoryStateEnum.Sell)
                {
                    ToggleSelected();
                }
                break;
            case InventoryTypeEnum.Bait:
                if (inventoryStateEnum == InventoryStateEnum.Buy)
                {
                    AddCount();
                }
                else
                {
                    GameEvents.Cur.OnBaitTryToChange((BaitProperties)inventoryItem.prop);
                }
                break;
        }
    }

    void AddCount()
    {
        // No upper limit is kept here; each press raises the count by one and tells the store one
        // more unit was added.
        ++curSelectCount;
        selectGroupCountText.text = curSelectCount.ToString();
        GameEvents.Cur.OnStoreItemAdd(inventoryItem.prop, 1);
    }

    void RemoveCount()
    {
        // Nothing is taken back below zero, so the store hears only of units it was given.
        if (curSelectCount == 0)
            return;
        --curSelectCount;
        selectGroupCountText.text = curSelectCount.ToString();
        GameEvents.Cur.OnStoreItemRemove(inventoryItem.prop, 1);
    }

    void ToggleSelected()
    {
        Debug.Log("Toggle selected");
        // Flips the marker and raises the matching event, so repeated toggling alternates selected
        // and unselected calls.
        isSelected = !isSelected;
        selectedImage.gameObject.SetActive(isSelected);
        if (isSelected)
        {
            GameEvents.Cur.OnItemSelectedOnInventory(inventoryItem);
        }
        else
        {
            GameEvents.Cur.OnItemUnselectedOnInventory(inventoryItem);
        }
    }

    void ResetButtonState()
    {
        // Clears the selection marker without raising the unselected event.
        isSelected = false;
        selectedImage.gameObject.SetActive(isSelected);
    }
}
