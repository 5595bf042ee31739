/*
 * A scene object that serves as a central event hub: gameplay, UI, inventory, store, dialog and
 * input code subscribe to its events and call the matching raise methods. Each raise method
 * forwards its arguments to the current handlers, or does nothing when there are none. The first
 * instance to wake becomes cur, and most events live on that instance, while a handful are static
 * and so outlive it. On the first read of Cur in each frame, every private delegate field is
 * pruned by reflection, removing entries bound to destroyed Unity objects and collapsing repeated
 * entries.
 */
using System;
using System.Collections.Generic;
using System;
using System.Reflection;
using UnityEngine;


/// <summary>
/// Must sit on an active object in a loaded scene; until its Awake runs, cur and Cur are null and
/// instance events cannot be reached.
/// </summary>
public class GameEvents : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake, but public, so code can read or reassign it directly; reading it this way
    /// skips the per-frame pruning that Cur performs.
    /// </summary>
    public static GameEvents cur;

    /// <summary>
    /// Read-only view of cur. Once a frame it first drops the handlers of objects that a scene
    /// load destroyed, so they stop answering events.
    /// </summary>
    public static GameEvents Cur
    {
        get
        {
            // The != here uses Unity's overloaded comparison, so a destroyed hub counts as null:
            // pruning is skipped and the stale reference is returned as is. The frame stamp limits
            // the reflection pass to the first read in each frame.
            if (cur != null && cur.handlersCheckedFrame != Time.frameCount)
                cur.DropDestroyedHandlers();
            return cur;
        }
    }

    /// <summary>
    /// Time.frameCount of the last pruning pass; Cur compares against it to run the pass at most
    /// once per frame.
    /// </summary>
    private int handlersCheckedFrame;

    /// <summary>
    /// Rebuilds each delegate field of the hub so that it holds only handlers whose Unity object
    /// still exists, with each distinct handler once, in their original relative order.
    /// </summary>
    private void DropDestroyedHandlers()
    {
        // Stamped before the walk, so if a reflection call throws, later reads of Cur in this
        // frame do not retry it.
        handlersCheckedFrame = Time.frameCount;
        // Instance plus static, non-public: event backing fields are private, so this reaches both
        // the instance events and the static ones while skipping the public cur.
        // handlersCheckedFrame also matches but fails the Delegate test below.
        foreach (FieldInfo field in typeof(GameEvents).GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic))
        {
            // An event with no subscribers holds null and is left alone. For static fields
            // GetValue ignores the this argument.
            if (!(field.GetValue(this) is Delegate handlers))
                continue;
            // One entry per subscription, each a single method with its target, in the order they
            // were added.
            Delegate[] list = handlers.GetInvocationList();
            // Starts null; Delegate.Combine returns the other operand when one is null, so if no
            // entry survives the field is written back as null, just like an event nobody
            // subscribed to.
            Delegate kept = null;
            // Worked case: list [A, B, A] where B belongs to a destroyed object. Index 0 is
            // skipped because an equal A follows at index 2, B is dropped as destroyed, index 2 is
            // kept, and the field ends as [A]. Handlers on plain C# objects or static methods
            // never count as destroyed.
            for (int i = 0; i < list.Length; i++)
            {
                // A lambda that captures nothing has no object behind it: each scene's copy of its
                // script adds the same delegate again, and only the newest stays.
                bool destroyed = list[i].Target is UnityEngine.Object owner && owner == null;
                // Array.IndexOf matches entries through delegate equality, meaning the same type
                // calling the same method on the same target. Searching only after i keeps the
                // last copy, so a repeated handler ends at its newest position. owner == null is
                // Unity's test for a destroyed object.
                if (!destroyed && Array.IndexOf(list, list[i], i + 1) < 0)
                    kept = Delegate.Combine(kept, list[i]);
            }
            // Written back on every pass, even when nothing changed; handlers added later in the
            // same frame are not examined until the next frame's first read of Cur.
            field.SetValue(this, kept);
        }
    }


    /// <summary>
    /// Only the first hub to wake claims cur; a later one stays alive but is never returned by Cur,
    /// so its instance events go unused. The null check uses Unity's comparison, so a new hub does
    /// replace one that was destroyed.
    /// </summary>
    void Awake()
    {
        if (cur == null)
        {
            cur = this;
        }
    }
    /*
    * Static events
    */

    public delegate void MessageDialogCallback(string message, Vector3? dialogOffset, DialogType dialogType);
    /// <summary>
    /// Static, so handlers survive scene reloads; Cur drops those of destroyed objects.
    /// </summary>
    public static event System.Action onFishingTutorialStart;
    /// <summary>
    /// Static raisers do not go through Cur, so raising a static event never prunes it by itself;
    /// stale entries are removed only when some code reads Cur in that frame or a later one.
    /// </summary>
    public static void OnFishingTutorialStart()
    {
        // Handlers run synchronously in the order they were added; if one throws, the rest are
        // skipped and the exception reaches the caller. With no subscribers the null-conditional
        // call does nothing. Every raise method below behaves the same way.
        onFishingTutorialStart?.Invoke();
    }

    /// <summary>
    /// Static backing fields live on the type rather than on cur, so handlers can be added before
    /// any hub wakes and stay registered when a hub is replaced.
    /// </summary>
    public static event System.Action onTryToOpenStoreSell;
    public static void OnTryToOpenStoreSell()
    {
        onTryToOpenStoreSell?.Invoke();
    }


    public static event System.Action onTryToOpenStoreBuy;
    public static void OnTryToOpenStoreBuy()
    {
        onTryToOpenStoreBuy?.Invoke();
    }

    public static event System.Action onTryToSellItens;
    public static void OnTryToSellItens()
    {
        onTryToSellItens?.Invoke();
    }

    /// <summary>
    /// A separate event from the instance onSellCanceled; raising either does not raise the other.
    /// </summary>
    public static event System.Action onCancelSell;
    public static void OnCancelSell()
    {
        onCancelSell?.Invoke();
    }
    /*
    * Main events
    */
    public event System.Action onFloatHitWater;
    /// <summary>
    /// Instance events like this one are stored on the hub object, so subscribers and raisers must
    /// reach the same instance, normally through Cur, and the handlers go away with that object.
    /// </summary>
    public void FloatHitWater()
    {
        onFloatHitWater?.Invoke();
    }

    public delegate void PlayerHitSomething(GameObject hitObject, Vector3 direction);
    public event PlayerHitSomething onPlayerHitSomething;
    /// <summary>
    /// Forwards the object reference and direction unchanged; no null or range check is made here.
    /// </summary>
    public void OnPlayerHitSomething(GameObject hitObject, Vector3 direction)
    {
        onPlayerHitSomething?.Invoke(hitObject, direction);
    }

    public event System.Action onTryToStartFishing;
    /// <summary>
    /// Raise methods return nothing, so a request-style event gets no answer from the call itself;
    /// any outcome must arrive as a separate raise of another event.
    /// </summary>
    public void TryToStartFishing()
    {
        onTryToStartFishing?.Invoke();
    }

    public event System.Action onFishingStarted;
    public void FishingStarted()
    {
        onFishingStarted?.Invoke();
    }

    public event System.Action onFishHooked;
    public void FishHooked()
    {
        onFishHooked?.Invoke();
    }

    public event System.Action onStep;
    public void OnStep()
    {
        onStep?.Invoke();
    }

    public event System.Action onResetState;
    public void OnResetState()
    {
        onResetState?.Invoke();
    }

    /// <summary>
    /// Static, unlike onTournamentEnd below, so start handlers can be added with no hub and survive
    /// hub replacement, while end handlers need the instance in cur.
    /// </summary>
    public static event System.Action onTournamentStart;
    public static void OnTournamentStart()
    {
        onTournamentStart?.Invoke();
    }

    public event System.Action onTournamentEnd;
    public void OnTournamentEnd()
    {
        onTournamentEnd?.Invoke();
    }

    public event System.Action onTryToEndTournament;
    public void OnTryToEndTournament()
    {
        onTryToEndTournament?.Invoke();
    }

    public delegate void TryToStartFishingResult(bool success);
    public event TryToStartFishingResult onTryToStartFishingResult;
    public void OnTryToStartFishingResult(bool success)
    {
        onTryToStartFishingResult?.Invoke(success);
    }

    public event System.Action onTryToStartFishingFailed;
    public void TryToStartFishingFailed()
    {
        onTryToStartFishingFailed?.Invoke();
    }

    public delegate void FishingEnd(FishProperties fishProperties = null);
    public event FishingEnd onFishingEnd;
    /// <summary>
    /// fishProperties defaults to null, so handlers must cope with an end that carries no fish.
    /// </summary>
    public void OnFishingEnd(FishProperties fishProperties = null)
    {
        onFishingEnd?.Invoke(fishProperties);
    }

    public delegate void DialogStarted(DialogType dialogType);
    public event DialogStarted onDialogStarted;
    public void OnDialogStarted(DialogType dialogType)
    {
        onDialogStarted?.Invoke(dialogType);
    }

    public delegate void DialogEnd(CharacterProperties character, bool nextDialogStage, bool missionCompleted = false);
    public event DialogEnd onDialogEnd;
    /// <summary>
    /// missionCompleted is false when the caller leaves it out.
    /// </summary>
    public void OnDialogEnd(CharacterProperties character, bool nextDialogStage, bool missionCompleted = false)
    {
        onDialogEnd?.Invoke(character, nextDialogStage, missionCompleted);
    }

    public event System.Action onCaughtAnimationStart;
    public void CaughtAnimationStart()
    {
        onCaughtAnimationStart?.Invoke();
    }

    public event MessageDialogCallback onShowMessage;
    /// <summary>
    /// Called with only a message, handlers receive a null offset and DialogType.Confirm.
    /// </summary>
    public void OnShowMessage(string message, Vector3? dialogOffset = null, DialogType dialogType = DialogType.Confirm)
    {
        onShowMessage?.Invoke(message, dialogOffset, dialogType);
    }

    public event System.Action onCaughtAnimationEnd;
    public void CaughtAnimationEnd()
    {
        onCaughtAnimationEnd?.Invoke();
    }

    public delegate void BucketCatchEnd(bool gotFish);
    public event BucketCatchEnd onBucketCatchEnd;
    public void OnBucketCatchEnd(bool gotFish)
    {
        onBucketCatchEnd?.Invoke(gotFish);
    }


    /*
     * Inventory events
     */
    public delegate void InventoryOpened(Dictionary<InventoryTypeEnum, Dictionary<int, InventoryItem>> fishes, InventoryTypeEnum inventoryTypeEnum, InventoryStateEnum inventoryStateEnum, int money = 0);
    public event InventoryOpened onInventoryOpened;
    /// <summary>
    /// Passes the nested dictionaries by reference, so a handler that changes them changes the
    /// caller's data and what later handlers see; money is 0 when omitted.
    /// </summary>
    public void OnInventoryOpened(Dictionary<InventoryTypeEnum, Dictionary<int, InventoryItem>> fishes, InventoryTypeEnum inventoryTypeEnum, InventoryStateEnum inventoryStateEnum, int money = 0)
    {
        onInventoryOpened?.Invoke(fishes, inventoryTypeEnum, inventoryStateEnum, money);
    }

    public delegate void TryToOpenInventory(InventoryStateEnum inventoryStateEnum);
    public event TryToOpenInventory onTryToOpenInventory;
    public void OnTryToOpenInventory(InventoryStateEnum inventoryStateEnum)
    {
        onTryToOpenInventory?.Invoke(inventoryStateEnum);
    }

    public event System.Action onInventoryClosed;
    public void OnInventoryClosed()
    {
        onInventoryClosed?.Invoke();
    }

    public event System.Action onInventoryUIMounted;
    public void OnInventoryUIMounted()
    {
        onInventoryUIMounted?.Invoke();
    }

    /*
     * General events
     */

    public event System.Action onGamePaused;
    /// <summary>
    /// onGamePaused and onGameResumed only notify; the hub does not pause time or input.
    /// </summary>
    public void OnGamePaused()
    {
        onGamePaused?.Invoke();
    }

    public event System.Action onGameResumed;
    public void OnGameResumed()
    {
        onGameResumed?.Invoke();
    }

    public event System.Action onTryToStartDialog;
    public void OnTryToStartDialog()
    {
        onTryToStartDialog?.Invoke();
    }

    public event System.Action onCatchBuildUpFull;
    public void OnCatchBuildUpFull()
    {
        onCatchBuildUpFull?.Invoke();
    }

    public event System.Action onFishingTutorialEnd;
    public void OnFishingTutorialEnd()
    {
        onFishingTutorialEnd?.Invoke();
    }

    public event System.Action onTryToSave;
    /// <summary>
    /// onTryToSave and onSaveCompleted are independent events; raising the first never raises the
    /// second through the hub.
    /// </summary>
    public void OnTryToSave()
    {
        onTryToSave?.Invoke();
    }

    public event System.Action onSaveCompleted;
    public void OnSaveCompleted()
    {
        onSaveCompleted?.Invoke();
    }

    public event System.Action onTryToLoad;
    public void OnTryToLoad()
    {
        onTryToLoad?.Invoke();
    }

    public event System.Action onTryToSkipDialog;
    public void OnTryToSkipDialog()
    {
        onTryToSkipDialog?.Invoke();
    }

    public event System.Action onSellCanceled;
    public void OnSellCanceled()
    {
        onSellCanceled?.Invoke();
    }

    public event System.Action onShowHud;
    public void OnShowHud()
    {
        onShowHud?.Invoke();
    }

    /**
     * Workarounds
     */

    public delegate void FishingTutorialPlayerPosition(Vector3 playerPos);

    public event FishingTutorialPlayerPosition onFishingTutorialPlayerPosition;
    public void OnFishingTutorialPlayerPosition(Vector3 playerPos)
    {
        onFishingTutorialPlayerPosition?.Invoke(playerPos);
    }

    public delegate void InventoryDescriptionChange(InventoryItem fish);

    public event InventoryDescriptionChange onInventoryDescriptionChange;
    public void OnInventoryDescriptionChange(InventoryItem fish)
    {
        onInventoryDescriptionChange?.Invoke(fish);
    }

    public delegate void MouseControllerUsed(bool isUsingMouse);
    public event MouseControllerUsed onMouseControllerUsed;
    /// <summary>
    /// InputHandler raises this for every input event it sees, so handlers here run very often and
    /// should stay cheap.
    /// </summary>
    public void OnMouseControllerUsed(bool isUsingMouse)
    {
        onMouseControllerUsed?.Invoke(isUsingMouse);
    }

    public delegate void MouseStateChange(bool canUseMouse);
    public event MouseStateChange onMouseStateChange;
    /// <summary>
    /// A separate event from onMouseControllerUsed; nothing in the hub links the two values.
    /// </summary>
    public void OnMouseStateChange(bool canUseMouse)
    {
        onMouseStateChange?.Invoke(canUseMouse);
    }

    public delegate void AddRumble(float duration, float force);
    public event AddRumble onAddRumble;
    /// <summary>
    /// InputHandler subscribes to this through Cur and ignores a request weaker than the rumble
    /// already playing.
    /// </summary>
    public void OnAddRumble(float duration, float force)
    {
        onAddRumble?.Invoke(duration, force);
    }

    /*
     * Fishing events
     */
    public delegate void FishingStateChanged(FishingState newState, FishProperties fishProperties);
    public event FishingStateChanged onFishingStateChanged;
    public void OnFishingStateChanged(FishingState newState, FishProperties fishProperties)
    {
        onFishingStateChanged?.Invoke(newState, fishProperties);
    }

    public delegate void CatchingStateChanged(CatchingStateEnum newState, int curCatchingStage);
    public event CatchingStateChanged onCatchingStateChanged;
    /// <summary>
    /// curCatchingStage is forwarded as given; the hub does not check its range.
    /// </summary>
    public void OnCatchingStateChanged(CatchingStateEnum newState, int curCatchingStage)
    {
        onCatchingStateChanged?.Invoke(newState, curCatchingStage);
    }

    public delegate void FishMoved(FishProperties fishProperties);
    public event FishMoved onFishMoved;
    public void OnFishMoved(FishProperties fishProperties)
    {
        onFishMoved?.Invoke(fishProperties);
    }

    public delegate void InventoryFishAdded(FishInventoryItem fishInventoryItem);
    public event InventoryFishAdded onInventoryFishAdded;
    public void OnInventoryFishAdded(FishInventoryItem fishInventoryItem)
    {
        onInventoryFishAdded?.Invoke(fishInventoryItem);
    }

    /*
     * Mission Events
     */

    public delegate void MissionStateChange(MissionProperties missionProp, MissionState missionState);
    public event MissionStateChange onMissionStateChange;
    public void OnMissionStateChange(MissionProperties missionProp, MissionState missionState)
    {
        onMissionStateChange?.Invoke(missionProp, missionState);
    }

    public delegate void MissionStarted(MissionProperties missionProp);
    public event MissionStarted onMissionStarted;
    public void OnMissionStarted(MissionProperties missionProp)
    {
        onMissionStarted?.Invoke(missionProp);
    }

    public delegate void MissionCompleted(List<int> inventoryIds, MissionRewardItemProperties[] reward, MissionProperties missionProp);
    public event MissionCompleted onMissionCompleted;
    /// <summary>
    /// The list and array reach every handler as the same references, so edits made by one handler
    /// are visible to the ones after it.
    /// </summary>
    public void OnMissionCompleted(List<int> inventoryIds, MissionRewardItemProperties[] reward, MissionProperties missionProp)
    {
        onMissionCompleted?.Invoke(inventoryIds, reward, missionProp);
    }

    /*
     * Bait events
     */
    public delegate void BaitsLoaded(Dictionary<BaitProperties, int> baits);
    public event BaitsLoaded onBaitsLoaded;
    /// <summary>
    /// Same for the bait dictionary: one instance is shared by all handlers and the caller.
    /// </summary>
    public void OnBaitsLoaded(Dictionary<BaitProperties, int> baits)
    {
        onBaitsLoaded?.Invoke(baits);
    }

    public delegate void BaitTryToChange(BaitProperties newBait);
    public event BaitTryToChange onBaitTryToChange;
    public void OnBaitTryToChange(BaitProperties newBait)
    {
        onBaitTryToChange?.Invoke(newBait);
    }


    public delegate void BaitChanged(BaitProperties newBait);
    public event BaitChanged onBaitChanged;
    public void OnBaitChanged(BaitProperties newBait)
    {
        onBaitChanged?.Invoke(newBait);
    }

    public delegate void MoneyChanged(int newValue);
    public event MoneyChanged onMoneyChanged;
    public void OnMoneyChanged(int newValue)
    {
        onMoneyChanged?.Invoke(newValue);
    }

    public delegate void InventoryUIItemSelected(RectTransform rectTransform, InventoryItemUI inventoryItemUI);
    public event InventoryUIItemSelected onInventoryUIItemSelected;
    public void OnInventoryUIItemSelected(RectTransform rectTransform, InventoryItemUI inventoryItemUI)
    {
        onInventoryUIItemSelected?.Invoke(rectTransform, inventoryItemUI);
    }

    public delegate void InventoryTabChange(int direction);

    public event InventoryTabChange onInventoryTabChange;

    public void OnInventoryTabChange(int direction)
    {
        // direction is forwarded unchecked; any bounds are up to the handlers.
        onInventoryTabChange?.Invoke(direction);
    }

    /**
     * Save
     */
    public delegate void PlayerDataLoaded(PlayerSaveData data);
    public event PlayerDataLoaded onPlayerDataLoaded;
    /// <summary>
    /// The save data object is shared by reference with every handler.
    /// </summary>
    public void OnPlayerDataLoaded(PlayerSaveData data)
    {
        onPlayerDataLoaded?.Invoke(data);
    }

    /**
     * Notification
     */
    public delegate void NewNotification(string title, string content);
    public event NewNotification onNewNotification;
    public void OnNewNotification(string title, string content)
    {
        onNewNotification?.Invoke(title, content);
    }

    public delegate void NotificationEnd(GameObject gameObject);
    public event NotificationEnd onNotificationEnd;
    public void OnNotificationEnd(GameObject gameObject)
    {
        onNotificationEnd?.Invoke(gameObject);
    }

    /**
    * Play States
    */
    public delegate void RunningStateChanged(bool isRunning, float curSpeed);
    public event RunningStateChanged onRunningStateChanged;
    public void OnRunningStateChanged(bool isRunning, float curSpeed)
    {
        onRunningStateChanged?.Invoke(isRunning, curSpeed);
    }

    public delegate void TimeStateChanged(TimeState timeState);
    public event TimeStateChanged onTimeStateChanged;
    public void OnTimeStateChanged(TimeState timeState)
    {
        onTimeStateChanged?.Invoke(timeState);
    }

    /** 
     * Catch
     */
    public delegate void FishControlled(bool isLastStage, int curCatchingStage);
    public event FishControlled onFishControlled;
    public void OnFishControlled(bool isLastStage, int curCatchingStage)
    {
        onFishControlled?.Invoke(isLastStage, curCatchingStage);
    }

    /**
     * Time
     */
    public delegate void TryToChangeTimeScale(float newTimeScale, float transitionSpeed);
    public event TryToChangeTimeScale onTryToChangeTimeScale;
    /// <summary>
    /// Carries only the requested values; the hub itself does not change Time.timeScale.
    /// </summary>
    public void OnTryToChangeTimeScale(float newTimeScale, float transitionSpeed)
    {
        onTryToChangeTimeScale?.Invoke(newTimeScale, transitionSpeed);
    }


    /**
     * Do dialog
     */
    public delegate void ChooseBranchDialog(CharacterProperties curCharacter, int branchIndex);

    public event ChooseBranchDialog onChooseBranchDialog;

    public void OnChooseBranchDialog(CharacterProperties curCharacter, int branchIndex)
    {
        onChooseBranchDialog?.Invoke(curCharacter, branchIndex);
    }

    /*
    * Inventory
    */

    // Select
    public delegate void ItemSelectedOnInventory(InventoryItem inventoryItem);
    public event ItemSelectedOnInventory onItemSelectedOnInventory;
    public void OnItemSelectedOnInventory(InventoryItem inventoryItem)
    {
        onItemSelectedOnInventory?.Invoke(inventoryItem);
    }
    // Unselect
    public delegate void ItemUnselectedOnInventory(InventoryItem inventoryItem);
    public event ItemUnselectedOnInventory onItemUnselectedOnInventory;
    public void OnItemUnselectedOnInventory(InventoryItem inventoryItem)
    {
        onItemUnselectedOnInventory?.Invoke(inventoryItem);
    }

    /*
    * Store
    */
    public delegate void SellCanBeCompleted(bool canBeCompleted);
    public event SellCanBeCompleted onSellCanBeCompleted;
    public void OnSellCanBeCompleted(bool canBeCompleted)
    {
        onSellCanBeCompleted?.Invoke(canBeCompleted);
    }

    /*
     * Transaction
     */

    public delegate void StoreTransactionCompleted(InventoryTypeEnum inventoryType, Dictionary<int, int> ids, int totalSellValue, StoreTypeEnum storeType);
    public event StoreTransactionCompleted onStoreTransactionCompleted;
    /// <summary>
    /// ids and the totals are passed through untouched; the hub keeps no record of transactions.
    /// </summary>
    public void OnStoreTransactionCompleted(InventoryTypeEnum inventoryType, Dictionary<int, int> ids, int totalSellValue, StoreTypeEnum storeType)
    {
        onStoreTransactionCompleted?.Invoke(inventoryType, ids, totalSellValue, storeType);
    }

    public delegate void InventoryProcessedStoreTransaction();
    public event InventoryProcessedStoreTransaction onInventoryProcessedStoreTransaction;
    public void OnInventoryProcessedStoreTransaction()
    {
        onInventoryProcessedStoreTransaction?.Invoke();
    }

    /**
     * Play
     */
    public delegate void PlayerResumed(bool canSeeMouse);
    public event PlayerResumed onPlayerResumed;
    public void OnPlayerResumed(bool canSeeMouse)
    {
        onPlayerResumed?.Invoke(canSeeMouse);
    }

    /**
     * Input
     */
    public delegate void InputMethodChanged(TMPro.TMP_SpriteAsset newInputAsset);
    public event InputMethodChanged onInputMethodChanged;
    /// <summary>
    /// The sprite asset reference is passed on as is; handlers receive the caller's asset, not a
    /// copy.
    /// </summary>
    public void OnInputMethodChanged(TMPro.TMP_SpriteAsset newInputAsset)
    {
        onInputMethodChanged?.Invoke(newInputAsset);
    }

    /**
     * Transaction
     */

    public delegate void InventoryItensRemoved(InventoryTypeEnum inventoryType, List<InventoryItem> inventoryItems);
    public event InventoryItensRemoved onInventoryItensRemoved;
    public void OnInventoryItensRemoved(InventoryTypeEnum inventoryType, List<InventoryItem> inventoryItems)
    {
        onInventoryItensRemoved?.Invoke(inventoryType, inventoryItems);
    }

    /**
    * Scene loading
    */

    public delegate void TryToLoadScene(bool loadSaveData, SceneEnum sceneIndex);
    public event TryToLoadScene onTryToLoadScene;
    public void OnTryToLoadScene(bool loadSaveData, SceneEnum sceneIndex)
    {
        // The hub does not load scenes itself. Instance handlers whose objects the load destroys
        // stay in the lists until a later frame's first read of Cur removes them.
        onTryToLoadScene?.Invoke(loadSaveData, sceneIndex);
    }

    /**
    * Store
    */

    public delegate void StoreItemAdd(InventoryProp prop, int count);
    public event StoreItemAdd onStoreItemAdd;
    public void OnStoreItemAdd(InventoryProp prop, int count)
    {
        onStoreItemAdd?.Invoke(prop, count);
    }

    public delegate void StoreItemRemove(InventoryProp prop, int count);
    public event StoreItemRemove onStoreItemRemove;
    public void OnStoreItemRemove(InventoryProp prop, int count)
    {
        onStoreItemRemove?.Invoke(prop, count);
    }


    /**
    * Baits
    */
    public delegate void TryToUseBait(BaitProperties curBait);
    public event TryToUseBait onTryToUseBait;
    public void OnTryToUseBait(BaitProperties curBait)
    {
        onTryToUseBait?.Invoke(curBait);
    }

    public delegate void TryToUseBaitResult(bool result);
    public event TryToUseBaitResult onTryToUseBaitResult;
    public void OnTryToUseBaitResult(bool result)
    {
        onTryToUseBaitResult?.Invoke(result);
    }

    /**
     * Throw
     */

    public delegate void WaterFloatThrow(Vector3 direction, float force, float throwAngle, Vector3 startPosition);
    public event WaterFloatThrow onWaterFloatThrow;
    public void OnWaterFloatThrow(Vector3 direction, float force, float throwAngle, Vector3 startPosition)
    {
        onWaterFloatThrow?.Invoke(direction, force, throwAngle, startPosition);
    }




    /**
    * Player
    */
    public delegate void PlayerStateChanged(PlayerState newState, PlayerStateAnimation newAnimationState);
    public event PlayerStateChanged onPlayerStateChanged;
    public void OnPlayerStateChanged(PlayerState newState, PlayerStateAnimation newAnimationState)
    {
        onPlayerStateChanged?.Invoke(newState, newAnimationState);
    }

    public delegate void UpdatePlayerVectors(Vector3 newPos, Vector3 direction);
    public event UpdatePlayerVectors onUpdatePlayerVectors;
    public void OnUpdatePlayerVectors(Vector3 newPos, Vector3 direction)
    {
        onUpdatePlayerVectors?.Invoke(newPos, direction);
    }

    /**
     * Dialog preprocessing
     */

    public delegate void ValidateDialogPreProcessing(DialogPreProcessingEnum? dialogPreProcessingEnum = null);
    public event ValidateDialogPreProcessing onValidateDialogPreProcessing;
    /// <summary>
    /// With no argument, handlers receive a nullable enum with no value.
    /// </summary>
    public void OnValidateDialogPreProcessing(DialogPreProcessingEnum? dialogPreProcessingEnum = null)
    {
        onValidateDialogPreProcessing?.Invoke(dialogPreProcessingEnum);
    }

    public delegate void ValidateDialogPreprocessingResult(bool isValid);
    public event ValidateDialogPreprocessingResult onValidateDialogPreprocessingResult;
    public void OnValidateDialogPreprocessingResult(bool isValid)
    {
        onValidateDialogPreprocessingResult?.Invoke(isValid);
    }

    /**
    * Bait Upgrade
    */

    public delegate void BaitAdded(BaitProperties baitProperties, int qnt);
    public event BaitAdded onBaitAdded;

    public void OnBaitAdded(BaitProperties baitProperties, int qnt)
    {
        onBaitAdded?.Invoke(baitProperties, qnt);
    }

    /*
     * Sell
     */

    public delegate void StoreControllerUIUpdate(float totalTransactionValue, float totalPlayerMoney);

    public event StoreControllerUIUpdate onStoreControllerUIUpdate;

    /// <summary>
    /// Forwards both totals as given; the hub does no arithmetic on them.
    /// </summary>
    public void OnStoreControllerUIUpdate(float totalTransactionValue, float totalPlayerMoney)
    {
        onStoreControllerUIUpdate?.Invoke(totalTransactionValue, totalPlayerMoney);
    }

    /**
     * Cozy
     */

    public delegate void MeridiemTimeDefined(DistantLands.Cozy.MeridiemTime time);
    public event MeridiemTimeDefined onMeridiemTimeDefined;
    public void OnMeridiemTimeDefined(DistantLands.Cozy.MeridiemTime time)
    {
        onMeridiemTimeDefined?.Invoke(time);
    }

    /**
     * Tournament
     */

    public delegate void TournamentStateChanged(TournamentStateEnum tournamentState);
    public event TournamentStateChanged onTournamentStateChanged;
    public void OnTournamentStateChanged(TournamentStateEnum tournamentState)
    {
        onTournamentStateChanged?.Invoke(tournamentState);
    }

    /**
     * Failing precision check
     */

    public delegate void FailedPrecisionCheck();
    public event FailedPrecisionCheck onFailedPrecisionCheck;
    /// <summary>
    /// Last event of the hub; like every other one it keeps no state besides its handler list,
    /// which the per-frame pass also prunes.
    /// </summary>
    public void OnFailedPrecisionCheck()
    {
        onFailedPrecisionCheck?.Invoke();
    }
}
