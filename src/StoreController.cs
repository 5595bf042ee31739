/*
 * Runs one store session for either selling fish or buying items. An open event resets totals and
 * opens the inventory, and selection events keep a running total, a count per id and a ready flag.
 * Confirming closes the inventory and asks a yes/no question. The answer either cancels or raises
 * a completed-transaction event with the counts and total. When selling, the chosen fish are also
 * spawned as objects one after another at a spawn point, and they are destroyed once the inventory
 * reports the transaction processed or the sale is canceled. storeState gates the input bindings
 * and the dialog handler so each acts only in its own phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoreController : MonoBehaviour
{
    [SerializeField] private Transform spawnPoint;
    [SerializeField] private GameObject storeItemPrefab;

    /// <summary>
    /// Items picked for sale, in the order they were selected; SpawnItens walks and then empties
    /// this list.
    /// </summary>
    private LinkedList<InventoryItem> itensToSell;
    /// <summary>
    /// Count per inventory id (sell) or prop id (buy); an entry disappears when it reaches zero,
    /// and this map is what the completed transaction reports.
    /// </summary>
    private Dictionary<int, int> selectedItens;
    /// <summary>
    /// Objects created by SpawnItens, kept so RemoveItens can destroy them.
    /// </summary>
    private List<GameObject> fishSpawned;
    private StoreStateEnum storeState;
    private StoreTypeEnum storeType;

    /// <summary>
    /// Running total: the sum of sell values when selling, or value times amount for each add event
    /// when buying.
    /// </summary>
    private int totalTransactionValue;
    /// <summary>
    /// Money reported by the most recent inventory-open event; CheckNewTotal uses it as the ceiling
    /// for a buy.
    /// </summary>
    private int totalPlayerMoney;
    /// <summary>
    /// Gate checked by OnConfirmSelectedItens; confirming does nothing while it is false.
    /// </summary>
    private bool canSell;

    #region Initialization

    // Start is called before the first frame update
    void Start()
    {
        itensToSell = new LinkedList<InventoryItem>();
        selectedItens = new Dictionary<int, int>();
        fishSpawned = new List<GameObject>();

        storeState = StoreStateEnum.IDLE;
        canSell = false;

        GameEvents.onTryToOpenStoreSell += () =>
        {
            ResetStoreState(InventoryStateEnum.Sell, StoreTypeEnum.Sell, StoreStateEnum.SELECTING_ITENS);
        };

        GameEvents.onTryToOpenStoreBuy += () =>
        {
            ResetStoreState(InventoryStateEnum.Buy, StoreTypeEnum.Buy, StoreStateEnum.SELECTING_ITENS);
        };

        GameEvents.Cur.onInventoryOpened += (inventories, inventoryType, inventoryState, playerMoney) =>
        {
            totalPlayerMoney = playerMoney;
        };

        GameEvents.Cur.onItemSelectedOnInventory += (item) =>
        {
            // LinkedList.Remove in the unselect handler removes the first matching entry, so
            // duplicate selections are undone one at a time.
            itensToSell.AddLast(item);

            AddItemCount(item.inventoryId, 1);

            // The sell path adds value without comparing against the player's money, unlike the
            // buy path's CheckNewTotal.
            totalTransactionValue += item.GetSellValue();

            if (itensToSell.Count > 0)
            {
                GameEvents.Cur.OnSellCanBeCompleted(true);
                canSell = true;
            }

            GameEvents.Cur.OnStoreControllerUIUpdate(totalTransactionValue, totalPlayerMoney);
        };

        GameEvents.Cur.onItemUnselectedOnInventory += (item) =>
        {
            itensToSell.Remove(item);

            totalTransactionValue -= item.GetSellValue(); 

            RemoveItemCount(item.inventoryId, 1);

            // Zeroing the total when the last item goes clears any remainder left by the
            // subtractions.
            if (itensToSell.Count == 0)
            {
                GameEvents.Cur.OnSellCanBeCompleted(false);
                totalTransactionValue = 0;
                canSell = false;
            }

            GameEvents.Cur.OnStoreControllerUIUpdate(totalTransactionValue, totalPlayerMoney);
        };

        GameEvents.Cur.onStoreItemAdd += (prop, amount) =>
        {
            // The cast applies to prop.value before the multiplication, so a value of 2.7 with
            // amount 3 adds 2 * 3 = 6. The count below grows by one per event whatever the amount
            // is.
            totalTransactionValue += (int) prop.value*amount;

            AddItemCount(prop.propId, 1);
            CheckNewTotal();
            GameEvents.Cur.OnStoreControllerUIUpdate(totalTransactionValue, totalPlayerMoney);
        };

        GameEvents.Cur.onStoreItemRemove += (prop, amount) =>
        {
            totalTransactionValue -= (int)prop.value*amount;
            RemoveItemCount(prop.propId, 1);

            CheckNewTotal();
            GameEvents.Cur.OnStoreControllerUIUpdate(totalTransactionValue, totalPlayerMoney);
        };

        GameEvents.onTryToSellItens += () =>
        {
            OnConfirmSelectedItens();
        };

        GameEvents.onCancelSell += () =>
        {
            CancelSell();
        };

        // Dialogs that end while the store is not waiting for a confirmation are ignored. A yes
        // sends the counts as a fish transaction when selling or as a bait transaction when
        // buying.
        GameEvents.Cur.onDialogEnd += (character, isConfirm, b) =>
        {
            if (storeState != StoreStateEnum.WAITING_CONFIRM)
                return;

            if (!isConfirm)
            {
                CancelSell();
                return;
            }

            switch (storeType)
            {
                case StoreTypeEnum.Sell:
                    GameEvents.Cur.OnStoreTransactionCompleted(InventoryTypeEnum.Fish, selectedItens, totalTransactionValue, storeType);
                    break;

                case StoreTypeEnum.Buy:
                    GameEvents.Cur.OnStoreTransactionCompleted(InventoryTypeEnum.Bait, selectedItens, totalTransactionValue, storeType);
                    break;
            }

            // selectedItens is kept as is here; only the next ResetStoreState clears it.
            totalTransactionValue = 0;
            storeState = StoreStateEnum.IDLE;
        };

        GameEvents.Cur.onInventoryProcessedStoreTransaction += () =>
        {
            RemoveItens();
        };

        // These input actions reach the store only during item selection, so once a question is
        // pending, confirm and cancel are handled through the dialog instead.
        FindObjectOfType<InputHandler>().GetPlayerInput().Interface.ConfirmSelection.performed += _ => { if (storeState == StoreStateEnum.SELECTING_ITENS) OnConfirmSelectedItens(); };
        FindObjectOfType<InputHandler>().GetPlayerInput().Interface.CancelSelection.performed += _ => { if (storeState == StoreStateEnum.SELECTING_ITENS) CancelSell(); };
    }
    #endregion

    /// <summary>
    /// Allows the transaction only when 0 &lt; total &lt;= money. For example, with 50 money a
    /// total of 50 is allowed, while 51 or 0 is not.
    /// </summary>
    private void CheckNewTotal()
    {
        canSell = totalTransactionValue <= totalPlayerMoney && totalTransactionValue > 0;
        GameEvents.Cur.OnSellCanBeCompleted(canSell);
        GameEvents.Cur.OnSellCanBeCompleted(canSell);
    }

    /// <summary>
    /// The inventory is asked to open before the selection state is cleared. The UI update at the
    /// end shows whatever money the last inventory-open event reported.
    /// </summary>
    private void ResetStoreState(InventoryStateEnum inventoryStateEnum, StoreTypeEnum storeTypeEnum, StoreStateEnum storeStateEnum)
    {
        GameEvents.Cur.OnTryToOpenInventory(inventoryStateEnum);

        storeType = storeTypeEnum;
        storeState = storeStateEnum;

        canSell = false;

        itensToSell.Clear();
        selectedItens.Clear();
        totalTransactionValue = 0;

        GameEvents.Cur.OnStoreControllerUIUpdate(totalTransactionValue, totalPlayerMoney);
    }

    /// <summary>
    /// Adds to an existing count, or creates the entry with the increment: adding key 7 twice gives
    /// {7: 2}.
    /// </summary>
    private void AddItemCount(int key, int increment)
    {
        if (selectedItens.ContainsKey(key))
            selectedItens[key] = selectedItens[key] + increment;
        else
            selectedItens.Add(key, increment);
    }

    /// <summary>
    /// Unknown keys are ignored, and an entry is removed when it reaches exactly zero: {7: 2}
    /// becomes {7: 1} and then an empty map.
    /// </summary>
    private void RemoveItemCount(int key, int decrement)
    {
        if (selectedItens.ContainsKey(key))
        {
            selectedItens[key] = selectedItens[key] - decrement;
            if (selectedItens[key] == 0)
                selectedItens.Remove(key);
        }
    }

    /// <summary>
    /// In sell mode, spawning starts before the inventory closes and the question is shown.
    /// Switching to WAITING_CONFIRM hands the outcome to the dialog-end handler.
    /// </summary>
    private void OnConfirmSelectedItens()
    {
        if (!canSell)
            return;

        // Kept only if storeType matches neither case below.
        string message = "No message selected";

        switch (storeType)
        {
            case StoreTypeEnum.Sell:
                StartCoroutine(SpawnItens());
                message = "Do you really want to sell these fish?";
                break;

            case StoreTypeEnum.Buy:
                message = "Do you really want to buy these itens?";
                break;
        }

        GameEvents.Cur.OnInventoryClosed();
        GameEvents.Cur.OnShowMessage(message, null, DialogType.YesNo);
        storeState = StoreStateEnum.WAITING_CONFIRM;
    }

    /// <summary>
    /// Spawns one store item per selected entry at the spawn point, with the fish's own prefab as a
    /// child whose collider is enabled, waiting 0.2 seconds between items. Expects at least one
    /// item, because with an empty list First is null and reading its Value throws.
    /// </summary>
    private IEnumerator SpawnItens()
    {
        var itemNode = itensToSell.First;
        do
        {
            var item = itemNode.Value;
            GameObject itemObject = Instantiate(storeItemPrefab, spawnPoint.position, Quaternion.identity);
            Instantiate(item.prop.prefab, itemObject.transform).GetComponent<MoveFishModel>().EnableCollider();

            if(itemObject)
            {
                fishSpawned.Add(itemObject);
            }

            itemNode = itemNode.Next;

            // Leaving here after the last item skips the wait that would otherwise follow it.
            if (itemNode == null)
                break;

            yield return new WaitForSeconds(0.2f);

        } while (itemNode != null);

        // Runs only after every spawn, so the list stays filled until the coroutine finishes.
        itensToSell.Clear();
    }

    private void RemoveItens()
    {
        foreach (var item in fishSpawned)
        {
            Destroy(item);
        }

        fishSpawned.Clear();
    }

    /// <summary>
    /// Returns to idle, closes the inventory, announces the cancel, zeroes the total and destroys
    /// any spawned sale items; the count map waits for the next reset.
    /// </summary>
    private void CancelSell()
    {
        storeState = StoreStateEnum.IDLE;
        GameEvents.Cur.OnInventoryClosed();
        GameEvents.Cur.OnSellCanceled();
        totalTransactionValue = 0;
        RemoveItens();
    }
}
