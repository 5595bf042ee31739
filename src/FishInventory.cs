/*
 * Keeps the player's fish, bait counts and money, and changes them in response to the GameEvents
 * handlers registered in Start. Fish and baits are held in two dictionaries keyed by inventory id,
 * and inventoryItens reaches them by type. That type map is what the UI receives when an inventory
 * is opened. New catches get ids from a running lastId, while loading a save rebuilds the fish
 * dictionary under the saved ids. Store trades, mission rewards and bait use change counts and
 * money and announce the results as events, so Start must run before any of those events fire.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static GameEvents;

public class FishInventory : MonoBehaviour
{
    [SerializeField] Dictionary<int, InventoryItem> fishItens;
    [SerializeField] Dictionary<int, InventoryItem> baitItens;
    [SerializeField] int money;
    /// <summary>
    /// Maps each inventory type to its dictionary. It has to be re-pointed whenever fishItens is
    /// replaced, as DeleteCurrentInventoryFishes does, or lookups by type would see a stale
    /// dictionary.
    /// </summary>
    Dictionary<InventoryTypeEnum, Dictionary<int, InventoryItem>> inventoryItens;

    [SerializeField] Transform startPosition;
    [SerializeField] PlayerController playerController;

    FishInventoryUI fishInventoryUI;

    CapsuleCollider capsuleCollider;
    /// <summary>
    /// Id of the most recently added fish. The next catch gets lastId + 1, or 0 when the fish
    /// dictionary is empty.
    /// </summary>
    int lastId;

    /// <summary>
    /// Last state announced by onTournamentStateChanged; it decides whether a new catch is flagged
    /// as a tournament fish.
    /// </summary>
    TournamentStateEnum tournamentState;
    public Dictionary<int, InventoryItem> FishItens { get => fishItens; }
    public Dictionary<int, InventoryItem> BaitItens { get => baitItens; }

    void Start()
    {
        fishInventoryUI = FindObjectOfType<FishInventoryUI>();

        fishItens = new Dictionary<int, InventoryItem>();
        baitItens = new Dictionary<int, InventoryItem>();

        inventoryItens = new Dictionary<InventoryTypeEnum, Dictionary<int, InventoryItem>>();
        inventoryItens.Add(InventoryTypeEnum.Fish, fishItens);
        inventoryItens.Add(InventoryTypeEnum.Bait, baitItens);

        lastId = 0;
        money = 0;

        GameEvents.Cur.onTournamentStateChanged += (TournamentStateEnum tournamentState) =>
        {
            this.tournamentState = tournamentState;
        };

        GameEvents.Cur.onFishingEnd += (FishProperties fishProp) =>
        {
            // A null fish adds nothing and raises no inventory event.
            if (fishProp == null) return;

            // Uses the overload that takes the size from fishProp.CurSize.
            var item = AddFish(fishProp, this.tournamentState == TournamentStateEnum.ONGOING);

            GameEvents.Cur.OnInventoryFishAdded(item);
        };

        GameEvents.Cur.onValidateDialogPreProcessing += (DialogPreProcessingEnum? dialogPreProcessingEnum) =>
        {
            // Answers the SHOP_SELL check alone: selling is valid when at least one fish is held,
            // and other checks get no result from here.
            if (dialogPreProcessingEnum == DialogPreProcessingEnum.SHOP_SELL)
            {
                bool isValid = inventoryItens[InventoryTypeEnum.Fish].Count > 0;

                GameEvents.Cur.OnValidateDialogPreprocessingResult(isValid);
            }
            
        };

        GameEvents.Cur.onTryToOpenInventory += (InventoryStateEnum inventoryStateEnum) =>
        {
            // Opens on the fish type, handing over the whole type map and the current money.
            GameEvents.Cur.OnInventoryOpened(inventoryItens,InventoryTypeEnum.Fish, inventoryStateEnum, money);
        };

        GameEvents.Cur.onMissionCompleted += (List<int> inventoryIds, MissionRewardItemProperties[] rewards, MissionProperties missionProperties) =>
        {
            // Mission fish are removed without the removed-items event (isSell false). Each id
            // must exist, or the dictionary indexer throws.
            RemoveItensById(InventoryTypeEnum.Fish, inventoryIds, false);

            foreach (var reward in rewards)
            {
                // Money is the one reward type applied here.
                if (reward.reward.type == MissionRewardEnum.Money) AddMoney(reward.quantity);
            }
        };

        GameEvents.Cur.onBaitsLoaded += (Dictionary<BaitProperties, int> baits) =>
        {
            foreach (var bait in baits.Keys)
            {

                // Keyed by the bait's propId, so each bait type has one entry whose value is its
                // count, which GetValue reports.
                var newItem = new BaitInventoryItem(bait, bait.propId);
                newItem.value = baits[bait];
                newItem.GetValue = () => { return newItem.value; };

                if(baitItens.ContainsKey(bait.propId))
                {
                    // A bait id already present takes the announced count, as when the save's
                    // counts follow the first announcement; baits later in the dictionary are
                    // still loaded.
                    baitItens[bait.propId].value = baits[bait];
                    continue;
                }

                baitItens.Add(bait.propId, newItem);
            }
        };

        GameEvents.Cur.onBaitAdded += (BaitProperties baitProp, int qnt) =>
        {
            // The bait must already be loaded; an unknown propId makes the indexer throw.
            baitItens[baitProp.propId].value += qnt;
        };

        GameEvents.Cur.onPlayerDataLoaded += (PlayerSaveData data) =>
        {
            LoadInventory(data);
        };

        GameEvents.Cur.onStoreTransactionCompleted += (InventoryTypeEnum inventoryType, Dictionary<int, int> ids, int totalValue, StoreTypeEnum storeType) =>
        {
            switch (storeType)
            {
                case StoreTypeEnum.Sell:
                    // A sale uses the keys of ids alone: each listed item is removed whole,
                    // whatever number it maps to.
                    RemoveItensById(inventoryType, ids.Keys.ToList(), true);
                    Debug.Log(totalValue);
                    AddMoney(totalValue);
                    break;
                case StoreTypeEnum.Buy:
                    // A purchase adds the mapped quantities to existing counts; for example {3: 5}
                    // raises bait 3 by 5, and then totalValue is taken from money.
                    AddBaitsById(inventoryType, ids);
                    RemoveMoney(totalValue);
                    break;
            }

            // Raised after either branch, and also for a store type neither case matches.
            GameEvents.Cur.OnInventoryProcessedStoreTransaction();
        };

        GameEvents.Cur.onTryToUseBait += (BaitProperties curBait) =>
        {
            UseBait(curBait);
        };


    }

    private void AddMoney(int moneyToAdd)
    {
        money += moneyToAdd;
        // Every money change broadcasts the new total.
        GameEvents.Cur.OnMoneyChanged(money);
    }

    private void RemoveMoney(int moneyToRemove)
    {
        money -= moneyToRemove;
        GameEvents.Cur.OnMoneyChanged(money);
    }

    private void RemoveItensById(InventoryTypeEnum inventoryType, List<int> inventoryIds, bool isSell)
    {
        // Gathers the removed items so a sale can report them in one event.
        List<InventoryItem> itensSold = new List<InventoryItem>();

        foreach (var inventoryId in inventoryIds)
        {
            var inventoryItem = inventoryItens[inventoryType][inventoryId];
            itensSold.Add(inventoryItem);
            inventoryItens[inventoryType].Remove(inventoryId);
        }

        if (isSell)
        {
            GameEvents.Cur.OnInventoryItensRemoved(inventoryType, itensSold);
        }
    }

    private void AddBaitsById(InventoryTypeEnum inventoryType, Dictionary<int, int> items)
    {
        Debug.Log(items.Count);
        foreach (var itemId in items.Keys)
        {
            Debug.Log("bait: " + itemId.ToString() + "  " + items[itemId].ToString());
            // Adds to existing entries only, so each id must already be a loaded bait.
            inventoryItens[inventoryType][itemId].value += items[itemId];
        }
    }

    private void LoadInventory(PlayerSaveData data)
    {
        // Clears the fish first so that the saved ids don't collide with fish that are already
        // held.
        DeleteCurrentInventoryFishes();
        Debug.Log("-----------InventoryLoaded------------");
        foreach (var fish in data.fishItens)
        {
            // Passes the saved id as loadedId, so each fish keeps the id the saved missions refer to.
            AddFish(FishPool.cur.FindFishById(fish.Value.propId), fish.Value.size, fish.Key, fish.Value.isFromTournament);
        }
    }

    /// <summary>
    /// Replaces the dictionary instead of clearing it, then re-registers it. inventoryItens stays
    /// the same object, so anything holding it sees the new fish dictionary.
    /// </summary>
    private void DeleteCurrentInventoryFishes()
    {
        fishItens = new Dictionary<int, InventoryItem>();
        inventoryItens.Remove(InventoryTypeEnum.Fish);
        inventoryItens.Add(InventoryTypeEnum.Fish, fishItens);
    }

    /// <summary>
    /// Fails for a null bait, an unknown id or a zero count; otherwise it uses up one bait. The
    /// result is announced in both cases.
    /// </summary>
    public void UseBait(BaitProperties baitProperties)
    {
            Dictionary<int, InventoryItem> baits = inventoryItens[InventoryTypeEnum.Bait];

            if (baitProperties == null || !baits.ContainsKey(baitProperties.propId) || baits[baitProperties.propId].value == 0)
            {
                GameEvents.Cur.OnTryToUseBaitResult(false);
                return;
            }
                baits[baitProperties.propId].value--;
                GameEvents.Cur.OnTryToUseBaitResult(true);

    }

    /// <summary>
    /// Ids count up from lastId; with fish 0 and 1 held, lastId is 1 and the new fish gets 2. If
    /// every fish has been removed, numbering restarts at 0.
    /// </summary>
    FishInventoryItem AddFish(FishProperties fishProp, bool isFromTournament = false)
    {
        var id = 0;

        if (fishItens.Count > 0) id = lastId + 1;

        FishInventoryItem fishInventoryItem = new FishInventoryItem(fishProp, id, fishProp.CurSize, isFromTournament);
        fishItens.Add(id, fishInventoryItem);

        this.lastId = id;

        return fishInventoryItem;
    }

    /// <summary>
    /// Load overload: a nonzero loadedId replaces the computed id, while a saved id of 0 is treated
    /// as no id and falls back to the counter.
    /// </summary>
    FishInventoryItem AddFish(FishProperties fishProp, float curSize, int loadedId = 0, bool isFromTournament = false)
    {
        var id = 0;

        if (fishItens.Count > 0)
        {
            id = lastId + 1;
        }

        if(loadedId != 0)
        {
            id = loadedId;
        }

        FishInventoryItem fishInventoryItem = new FishInventoryItem(fishProp, id, curSize,isFromTournament);
        fishItens.Add(id, fishInventoryItem);

        // lastId takes the loaded id, so later catches number on from the last fish loaded.
        this.lastId = id;

        return fishInventoryItem;
    }
}
