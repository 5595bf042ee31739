/*
 * Draws the inventory panel from a pool of slot objects, filling them from the type map received
 * when an inventory opens. Check mode fills both types into the pool and then redraws the current
 * tab, with the store panel hidden. Sell fills fish and Buy fills baits, each with the store panel
 * shown. Slots are reused between openings; the pool grows when there are more items than slots,
 * and spare slots are hidden. Selection events track the current and previous slot so the old one
 * can be unselected, and navigation links the slots in a loop.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static GameEvents;

public class FishInventoryUI : MonoBehaviour
{
    [SerializeField] GameObject inventoryItemPrefab;
    [SerializeField] GameObject itensContainer;
    /// <summary>
    /// Number of slots created in Start; more are added when needed.
    /// </summary>
    [SerializeField] float numberOfSlots;
    [SerializeField] GameObject inventoryContainer;
    [SerializeField] InventoryDescriptionController inventoryDescriptionController;
    [SerializeField] InventoryTypeEnum defaultInventoryTab;

    [SerializeField] GameObject storeContainer;

    /// <summary>
    /// Per type, maps inventoryId to the first slot that showed it; entries are added here once per
    /// id.
    /// </summary>
    Dictionary<InventoryTypeEnum, Dictionary<int, InventoryItemUI>> inventoryUIItens;
    /// <summary>
    /// Pool of every slot, visible or hidden; its order is both the display order and the
    /// navigation order.
    /// </summary>
    LinkedList<InventoryItemUI> emptyInventoryItens;

    InventoryItemUI oldSelected;
    InventoryItemUI curSelected;

    InventoryTypeEnum curInventoryType;
    /// <summary>
    /// Map from the last opening; the tab switches rebuild from it.
    /// </summary>
    Dictionary<InventoryTypeEnum, Dictionary<int, InventoryItem>> inventoryItens;

    void Start()
    {
        curSelected = null;
        oldSelected = null;
        curInventoryType = defaultInventoryTab;
        inventoryUIItens = new Dictionary<InventoryTypeEnum, Dictionary<int, InventoryItemUI>>();
        inventoryUIItens.Add(InventoryTypeEnum.Fish, new Dictionary<int, InventoryItemUI>());
        inventoryUIItens.Add(InventoryTypeEnum.Bait, new Dictionary<int, InventoryItemUI>());
        emptyInventoryItens = new LinkedList<InventoryItemUI>();


        GameEvents.Cur.onInventoryOpened += (
            Dictionary<InventoryTypeEnum, Dictionary<int, InventoryItem>> itens,
            InventoryTypeEnum inventoryType,
            InventoryStateEnum inventoryStateEnum,
            int q) =>
        {
            ShowInventory(itens, inventoryStateEnum);
        };

        GameEvents.Cur.onInventoryClosed += () =>
        {
            CloseInventory();
        };

        // The previous slot is unselected only when a different slot is chosen, so reselecting the
        // same slot leaves it selected.
        GameEvents.Cur.onInventoryUIItemSelected += (RectTransform q , InventoryItemUI selectedUIItem) =>
        {
            if (curSelected != selectedUIItem)
            {
                oldSelected = curSelected;

                if (curSelected != null) oldSelected.OnUnselect();
            }

            curSelected = selectedUIItem;
        };

        // The loop compares against a float, so for example 3.5 slots creates 4.
        for (int i = 0; i < numberOfSlots; i++) { CreateUIItem(); }
    }

    void CreateUIItem()
    {
        var inventoryItemUI = Instantiate(inventoryItemPrefab, itensContainer.transform)
                                          .GetComponent<InventoryItemUI>();
        emptyInventoryItens.AddLast(inventoryItemUI);
    }

    void ShowInventory(Dictionary<InventoryTypeEnum, Dictionary<int, InventoryItem>> itens, InventoryStateEnum inventoryStateEnum)
    {
        inventoryItens = itens;
        GameEvents.Cur.OnInventoryUIMounted();

        switch (inventoryStateEnum)
        {
            case InventoryStateEnum.Check:
                // All three mounts share one pool, so each overwrites the last; mounting the
                // current tab last leaves that tab visible.
                MountFish(itens, inventoryStateEnum);
                MountBaits(itens, inventoryStateEnum);
                MountInventoryUI(itens[curInventoryType].Values.ToArray(), curInventoryType, inventoryStateEnum);
                storeContainer.SetActive(false);
                break;

            case InventoryStateEnum.Sell:
                Debug.Log("Start to load UI Sell");
                MountFish(itens, inventoryStateEnum);
                // Remembers the tab so that a later Check opening shows the same type.
                curInventoryType = InventoryTypeEnum.Fish;
                storeContainer.SetActive(true);
                Debug.Log("UI Sell loaded");
                break;

            case InventoryStateEnum.Buy:
                MountBaits(itens, inventoryStateEnum);
                curInventoryType = InventoryTypeEnum.Bait;
                storeContainer.SetActive(true);
                break;
        }

        SetUpNavigation();
    }

    void MountFish(Dictionary<InventoryTypeEnum, Dictionary<int, InventoryItem>> itens, InventoryStateEnum inventoryStateEnum)
    {
        // An empty type is skipped, leaving the slots as they were.
        if (itens[InventoryTypeEnum.Fish].Count > 0)
        {
            var fishInventoryItem = itens[InventoryTypeEnum.Fish].Values.ToArray();
            MountInventoryUI(fishInventoryItem, InventoryTypeEnum.Fish, inventoryStateEnum);
        }
    }

    void MountBaits(Dictionary<InventoryTypeEnum, Dictionary<int, InventoryItem>> itens, InventoryStateEnum inventoryStateEnum)
    {
        if (itens[InventoryTypeEnum.Bait].Count > 0)
        {
            var baitInventoryItem = itens[InventoryTypeEnum.Bait].Values.ToArray();
            MountInventoryUI(baitInventoryItem, InventoryTypeEnum.Bait, inventoryStateEnum);
        }
    }

    /// <summary>
    /// Tab-switch overload; it always draws in Check state.
    /// </summary>
    void ShowInventory(InventoryItem[] inventoryItens, InventoryTypeEnum inventoryTypeEnum = InventoryTypeEnum.Fish)
    {
        GameEvents.Cur.OnInventoryUIMounted();

        curInventoryType = inventoryTypeEnum;
        MountInventoryUI(inventoryItens, inventoryTypeEnum, InventoryStateEnum.Check);
        SetUpNavigation();

    }

    /// <summary>
    /// Links each slot to its neighbours with wrap-around. Previous or Next is null at the ends,
    /// and the exception this raises selects the last or first slot instead.
    /// </summary>
    void SetUpNavigation()
    {
        foreach (InventoryItemUI item in emptyInventoryItens)
        {
            var nodeItem = emptyInventoryItens.Find(item);
            Selectable previousItem = null;
            Selectable nextItem = null;

            try { previousItem = nodeItem.Previous.Value.Selectable; }
            catch (System.Exception) { previousItem = emptyInventoryItens.Last().Selectable; }

            try { nextItem = nodeItem.Next.Value.Selectable; }
            catch (System.Exception) { nextItem = emptyInventoryItens.First().Selectable; }

            item.SetNavigation(previousItem, nextItem);
        }
    }

    private void MountInventoryUI(InventoryItem[] itemList, InventoryTypeEnum inventoryTypeEnum, InventoryStateEnum inventoryStateEnum = InventoryStateEnum.Check)
    {
        int count = 0;

        // Grows the pool so every item has a slot; 12 items and 10 slots creates 2 more.
        if (emptyInventoryItens.Count < itemList.Length)
        {
            var missingSlotCount = itemList.Length - emptyInventoryItens.Count;

            for (int i = 0; i < missingSlotCount; i++)
            {
                CreateUIItem();
            }
        }

        foreach (var emptyItem in emptyInventoryItens)
        {
            // Slots beyond the item count are hidden.
            if (itemList.Count() <= count)
            {
                emptyItem.gameObject.SetActive(false);
                count++;
                continue;
            }

            var item = itemList[count];
            count++;

            emptyItem.gameObject.SetActive(true);
            emptyItem.SetInfo(item, inventoryTypeEnum, inventoryStateEnum);
            if (!inventoryUIItens[inventoryTypeEnum].ContainsKey(item.inventoryId))
            {
                inventoryUIItens[inventoryTypeEnum].Add(item.inventoryId, emptyItem);
            }
        }

        inventoryContainer.SetActive(true);

        // Checks the stored map, not itemList. When that type has items, it selects the first slot
        // recorded for the type and describes the first item.
        if (inventoryItens[inventoryTypeEnum].Count > 0)
        {
            oldSelected = inventoryUIItens[inventoryTypeEnum].Values.First();
            oldSelected.SetSelected();
            inventoryDescriptionController.SetDescription(itemList.First());
        }
    }

    /// <summary>
    /// Each tab switch rebuilds the slots from the map stored at the last opening.
    /// </summary>
    public void ChangeInventoryType(InventoryTypeEnum inventoryTypeEnum)
    {
        ShowInventory(inventoryItens[inventoryTypeEnum].Values.ToArray(), inventoryTypeEnum);
    }

    public void ChangeInventoryToFish()
    {
        ShowInventory(inventoryItens[InventoryTypeEnum.Fish].Values.ToArray(), InventoryTypeEnum.Fish);
    }

    public void ChangeInventoryToBait()
    {
        ShowInventory(inventoryItens[InventoryTypeEnum.Bait].Values.ToArray(), InventoryTypeEnum.Bait);
    }


    /// <summary>
    /// Clears the selection so the next opening starts without a previous slot; the slots
    /// themselves stay as they are.
    /// </summary>
    void CloseInventory()
    {
        inventoryContainer.SetActive(false);
        curSelected = null;
        oldSelected = null;
    }
}
