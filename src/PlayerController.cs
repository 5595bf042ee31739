/*
 * Runs the player's state machine and its animation. Game, fishing, dialog and inventory events,
 * plus input actions, call SetPlayerState, which remembers the previous state and broadcasts each
 * change. Update reads the move stick, turns it into camera-relative directions and picks a walk
 * or idle animation. FixedUpdate rotates the model, sets the Animator bools and reports the
 * running state. While MouseFishingController allows the mouse, the CurrentInput,
 * InputDirectionForward and ModelInputDirection getters return mouse-based values instead of stick
 * ones. The Can… methods tell other scripts what the current state permits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private Transform playerModel;
    [SerializeField]
    private float rotationSpeed;
    [SerializeField]
    private Animator playerAnimatior;
    public Transform PlayerModel => playerModel;

    private CharacterController characterController;
    private MouseFishingController mouseFishingController;

    private string curAnimation;

    /// <summary>
    /// Raw value of the Move action, read every Update.
    /// </summary>
    private Vector2 currentInput;
    public Vector2 CurrentInput
    {
        get
        {
            // Falls back to the stick when no mouse controller is in the scene or when it reports
            // CanUseMouse false.
            if(mouseFishingController == null || !mouseFishingController.CanUseMouse)
            {
                return currentInput;
            }
            return mouseFishingController.inputDirection;
        }
    }

    private Vector3 playerPositionWithoutY;
    /// <summary>
    /// The player position with Y set to zero, refreshed each Update.
    /// </summary>
    public Vector3 PlayerPositionWithoutY => playerPositionWithoutY;

    /// <summary>
    /// Camera-relative facing of the last non-zero stick input. It keeps its value after the stick
    /// is released.
    /// </summary>
    private Vector3 inputDirectionForward;
    private Vector3 inputDirectionForwardMouse;

    public Vector3 InputDirectionForward
    {
        get 
        { 
            if(mouseFishingController == null || !mouseFishingController.CanUseMouse)
            {
                return inputDirectionForward;
            }
            return inputDirectionForwardMouse;
        }
    }

    /// <summary>
    /// HandleInput builds this from the forward vector with its x and z swapped. Example: a forward
    /// of (0,0,1) gives (1,0,0).
    /// </summary>
    private Vector3 inputDirectionRight;
    public Vector3 InputDirectionRight => inputDirectionRight;

    /// <summary>
    /// Stick input in the model's own frame: y runs along playerModel.forward and x along
    /// playerModel.right.
    /// </summary>
    private Vector3 modelInputDirection;
    private Vector3 modelInputDirectionMouse;
    public Vector3 ModelInputDirection
    {
        get 
        { 
            if(mouseFishingController == null || !mouseFishingController.CanUseMouse)
            {
                return modelInputDirection;
            }
            return modelInputDirectionMouse;
        }
    }

    /// <summary>
    /// Carried between frames by SmoothDampAngle.
    /// </summary>
    private float turnSmoothVelocity;
    /// <summary>
    /// HandleInput computes this yaw, and FixedUpdate applies it to the model while walking with
    /// input.
    /// </summary>
    private float playerModelAngle;

    private bool isMouseUsed;
    private PlayerStateAnimation playerStateAnimation = PlayerStateAnimation.Idle;
    private bool isRunning;

    private PlayerState playerState;
    public PlayerState PlayerState => playerState;
    /// <summary>
    /// Overwritten by each SetPlayerState call, so it holds the state just before the latest
    /// change. onGameResumed returns to it.
    /// </summary>
    private PlayerState lastPlayerState;

    private PlayerInput.CharacterControlsActions controls;

    private void Awake()
    {
        // Cached in Awake, before any Update, because Update reads Move from these controls.
        PlayerInput playerInput = FindObjectOfType<InputHandler>().GetPlayerInput();
        controls = playerInput.CharacterControls;
    }

    private void SetPlayerState(PlayerState playerState, PlayerStateAnimation playerStateAnimation)
    {
        // Every call overwrites lastPlayerState and raises OnPlayerStateChanged, even a call that
        // changes only the animation.
        lastPlayerState = this.playerState;
        this.playerState = playerState;
        this.playerStateAnimation = playerStateAnimation;
        GameEvents.Cur.OnPlayerStateChanged(playerState, playerStateAnimation);
    }

    private void Start() 
    {
        characterController =  GetComponent<CharacterController>();
        mouseFishingController = FindObjectOfType<MouseFishingController>();

        // Keeps the field's starting Idle animation.
        SetPlayerState(PlayerState.Walking, playerStateAnimation);

        GameEvents.Cur.onGamePaused += () => { SetPlayerState(PlayerState.Paused, playerStateAnimation); };
        // Resuming restores the state from before the pause, then reports whether the cursor may
        // stay visible. MouseFishingController hides the cursor when that is false.
        GameEvents.Cur.onGameResumed += () => { SetPlayerState(lastPlayerState, playerStateAnimation); GameEvents.Cur.OnPlayerResumed(CanSeeMouse()); };

        GameEvents.Cur.onPlayerDataLoaded += (PlayerSaveData data) =>
        {
            if (data.playerPos != null)
            {
                SetPlayerPosition(data.PlayerPos);
            }
        };

        GameEvents.onFishingTutorialStart += () => { SetPlayerState(PlayerState.Tutorial, playerStateAnimation); };
        GameEvents.Cur.onFishingTutorialPlayerPosition += (Vector3 playerPos) => { SetPlayerPosition(playerPos); };

        GameEvents.Cur.onFishingStateChanged += (FishingState newState, FishProperties fishProperties) =>
        {
            // Throw keeps the ChargingThrow state and changes only the animation. Fishing states
            // not listed here leave the player state unchanged.
            switch(newState)
            {
                case FishingState.ChargingThrow :
                    SetPlayerState(PlayerState.ChargingThrow, PlayerStateAnimation.ChargingThrow);
                    return;
                case FishingState.Throw :
                    SetPlayerState(PlayerState.ChargingThrow, PlayerStateAnimation.Throwing);
                    return;
                case FishingState.Baiting :
                    SetPlayerState(PlayerState.Fishing, PlayerStateAnimation.FishingIdle);
                    return;
                case FishingState.Idle :
                    SetPlayerState(PlayerState.Walking, PlayerStateAnimation.Idle);
                    return;
            }
        };

        // Keeps the current state and only resets the animation to Idle.
        GameEvents.Cur.onCaughtAnimationStart += () => { SetPlayerState(playerState, PlayerStateAnimation.Idle); };

        GameEvents.Cur.onResetState += () =>
        {
            SetPlayerState(PlayerState.Walking, playerStateAnimation);
            // After a reset, the animation follows the stick: zero input gives Idle, any input
            // gives Walking.
            if (currentInput.magnitude == 0)
            {
                SetPlayerState(playerState, PlayerStateAnimation.Idle);
            }
            else
            {
                SetPlayerState(playerState, PlayerStateAnimation.Walking);
            }
        };

        GameEvents.Cur.onDialogStarted += (DialogType dialogType) => 
        { 
            // Informative dialogs leave the state unchanged. Other dialog types switch it to
            // Talking.
            if(dialogType == DialogType.Informative)
            {
                return;
            }
            SetPlayerState(PlayerState.Talking, PlayerStateAnimation.Idle);
        };
        GameEvents.Cur.onDialogEnd += (CharacterProperties q, bool d, bool c) => { SetPlayerState(PlayerState.Walking, PlayerStateAnimation.Walking); };
        GameEvents.Cur.onInventoryOpened += (Dictionary<InventoryTypeEnum, Dictionary<int, InventoryItem>> q, InventoryTypeEnum c, InventoryStateEnum d, int e) => { SetPlayerState(PlayerState.CheckingInventory, PlayerStateAnimation.Idle); };
        GameEvents.Cur.onInventoryClosed += () => 
        { 
            SetPlayerState(PlayerState.Walking, PlayerStateAnimation.Idle); 
        };


        GameEvents.Cur.onMouseControllerUsed += (bool isMouseUsed) => { this.isMouseUsed = isMouseUsed; };

        InputHandler inputHandler = FindObjectOfType<InputHandler>();
        inputHandler.GetPlayerInput().CharacterControls.OpenInventory.performed += (InputAction.CallbackContext q) => 
        { 
            // Works as a toggle. From Walking it opens the inventory in Check mode. From
            // CheckingInventory it raises the close event, whose handler sets Walking. In other
            // states it does nothing.
            switch (playerState)
            {
                case PlayerState.Walking :
                    SetPlayerState(PlayerState.CheckingInventory, PlayerStateAnimation.Idle);
                    GameEvents.Cur.OnTryToOpenInventory(InventoryStateEnum.Check);
                    break;
                case PlayerState.CheckingInventory:
                    GameEvents.Cur.OnInventoryClosed();
                    break;

            } 
        };

        inputHandler.GetPlayerInput().Interface.ShowHUD.performed += (InputAction.CallbackContext ctx) =>
        {
            if(CanPullUpHud())
            {
                GameEvents.Cur.OnShowHud();
            }
        };

        // The x axis is cast to int, so 1.0 becomes 1 and -1.0 becomes -1, while fractions
        // truncate toward zero.
        inputHandler.GetPlayerInput().CharacterControls.OnTabChange.performed += (InputAction.CallbackContext ctx) => { Vector2 inputVector = ctx.ReadValue<Vector2>(); GameEvents.Cur.OnInventoryTabChange((int)inputVector.x); };
        inputHandler.GetPlayerInput().CharacterControls.Interact.performed += (InputAction.CallbackContext q) => { if(playerState == PlayerState.Walking) { GameEvents.Cur.OnTryToStartDialog(); } };
        inputHandler.GetPlayerInput().CharacterControls.Run.performed += (InputAction.CallbackContext q) => 
        { 
            // Only Walking starts running. In FishReaction and Talking the same key asks to skip
            // the dialog.
            switch(playerState)
            {
                case PlayerState.Walking:
                    ChangeRunningState(true);
                    return;
                case PlayerState.FishReaction :
                    GameEvents.Cur.OnTryToSkipDialog();
                    return;
                case PlayerState.Talking :
                    GameEvents.Cur.OnTryToSkipDialog();
                    return;
            }
         };
        inputHandler.GetPlayerInput().CharacterControls.Run.canceled += (InputAction.CallbackContext q) =>
        {
            // Releasing Run stops running in any state.
            ChangeRunningState(false);
        };

        curAnimation = "idle";
        // Y is fixed at zero here. Update copies only x and z.
        playerPositionWithoutY = new Vector3(transform.position.x, 0, transform.position.z);
    }

    private void Update()
    {
        playerPositionWithoutY.x = transform.position.x;
        playerPositionWithoutY.z = transform.position.z;

        currentInput = controls.Move.ReadValue<Vector2>();
        HandleInput();
        // Only Walking and Tutorial choose walk or idle from input. Other states keep the
        // animation set by their events.
        switch(playerState)
        {
            case PlayerState.Walking :
                CheckAnimationState();
                break;
            case PlayerState.Tutorial:
                CheckAnimationState();
                break;
        }

    }

    private void ChangeRunningState(bool newState)
    {
        GameEvents.Cur.OnRunningStateChanged(newState, currentInput.magnitude);
        isRunning = newState;
    }

    private void SetPlayerPosition(Vector3 playerPos)
    {
        // CharacterController is turned off around the move because, while enabled, it would
        // override a direct transform change.
        characterController.enabled = false;
        transform.position = playerPos;
        characterController.enabled = true;
    }

    private void CheckAnimationState()
    {
        // A throw in progress keeps its animation even while walking input is held.
        if(playerStateAnimation == PlayerStateAnimation.ChargingThrow || playerStateAnimation == PlayerStateAnimation.Throwing)
        {
            return;
        }

        if (currentInput.magnitude > 0)
        {
            SetPlayerState(playerState, PlayerStateAnimation.Walking);
        }
        else
        {
            SetPlayerState(playerState, PlayerStateAnimation.Idle);
        }
    }

    private void FixedUpdate()
    {
        // The model's position and forward are broadcast every physics step, whatever the state.
        GameEvents.Cur.OnUpdatePlayerVectors(playerModel.position, playerModel.forward);
        switch(playerState)
        {
            case PlayerState.Walking :
                if(currentInput.magnitude > 0)
                {
                    playerModel.rotation = Quaternion.Euler(0, playerModelAngle, 0);
                }
                break;
        }

        switch (playerStateAnimation)
        {
            case PlayerStateAnimation.Idle:
                ChangeAnimation("idle");
                // Idle always reports not running, but still passes the current input magnitude.
                GameEvents.Cur.OnRunningStateChanged(false, CurrentInput.magnitude);
                break;
            case PlayerStateAnimation.Walking:
                if (isRunning)
                {
                    ChangeAnimation("running");
                }
                else
                {
                    ChangeAnimation("walking");
                }
                GameEvents.Cur.OnRunningStateChanged(isRunning, CurrentInput.magnitude);
                playerAnimatior.SetFloat("speed", CurrentInput.magnitude);
                break;
            case PlayerStateAnimation.ChargingThrow :
                ChangeAnimation("charging_throw");
                break;
            case PlayerStateAnimation.Throwing :
                ChangeAnimation("throwing");
                break;
            case PlayerStateAnimation.FishingIdle :
                ChangeAnimation("fishing_idle");
                break;
        }
    }

    /// <summary>
    /// Clears the previous Animator bool and sets the new one, so only one of these bools is true
    /// at a time. A repeated request does nothing.
    /// </summary>
    private void ChangeAnimation(string newAnimation)
    {
        if (curAnimation.Equals(newAnimation))
        {
            return;
        }

        playerAnimatior.SetBool(curAnimation, false);
        playerAnimatior.SetBool(newAnimation, true);
        curAnimation = newAnimation;
    }

    private void HandleInput()
    {
        if (currentInput != Vector2.zero)
        {
            // Adds the camera's yaw to the input's own angle from RotationUtils, so the same stick
            // direction is measured against where the camera faces.
            float targetAngle = RotationUtils.GetYRotationToPosition(currentInput) + Camera.main.transform.rotation.eulerAngles.y;

            // rotationSpeed is passed as SmoothDampAngle's smoothing time, so a larger value turns
            // more slowly.
            playerModelAngle = Mathf.SmoothDampAngle(
                playerModel.eulerAngles.y,
                targetAngle,
                ref turnSmoothVelocity,
                rotationSpeed
            );

            inputDirectionForward = (Quaternion.Euler(0f, targetAngle, 0f) * Vector3.forward).normalized;
            inputDirectionRight.x = inputDirectionForward.z;
            inputDirectionRight.z = inputDirectionForward.x;
        }

        // Without a mouse controller, the mouse-based vectors stay at their defaults.
        if(mouseFishingController == null)
        {
            return;
        }

        // A zero mouse direction leaves the last mouse forward in place.
        if (mouseFishingController.inputDirection != Vector2.zero)
        {
            float targetAngle = RotationUtils.GetYRotationToPosition(mouseFishingController.inputDirection) + Camera.main.transform.rotation.eulerAngles.y;
            inputDirectionForwardMouse = (Quaternion.Euler(0f, targetAngle, 0f) * Vector3.forward).normalized;
        }

        // Both model-frame vectors are rebuilt every frame. Zero input gives the zero vector.
        modelInputDirectionMouse = playerModel.forward * mouseFishingController.inputDirection.y + playerModel.right * mouseFishingController.inputDirection.x;

        modelInputDirection = playerModel.forward * currentInput.y + playerModel.right * currentInput.x;

    }

    /// <summary>
    /// Each Can… check is a plain list of allowed states. Talking and ChargingThrow still allow the
    /// camera and look-at, and Tutorial allows fishing but not walking.
    /// </summary>
    public bool CanWalk()
    {
        return playerState == PlayerState.Walking;
    }

    public bool CanMoveCamera()
    {
        return playerState == PlayerState.Walking || playerState == PlayerState.Talking || playerState == PlayerState.ChargingThrow;
    }

    public bool CanStartFishing()
    {
        return playerState == PlayerState.Walking || playerState == PlayerState.Tutorial || playerState == PlayerState.ChargingThrow;
    }

    public bool CanLookAtInterestPoint()
    {
        return playerState == PlayerState.Walking || playerState == PlayerState.Talking || playerState == PlayerState.ChargingThrow;
    }

    /// <summary>
    /// CanSeeMouse and CanPullUpHud are exact opposites: the cursor shows only in the inventory or
    /// pause, and the HUD key works in every other state.
    /// </summary>
    public bool CanSeeMouse()
    {
        return playerState == PlayerState.CheckingInventory || playerState == PlayerState.Paused;
    }

    public bool CanPullUpHud()
    {
        return playerState != PlayerState.CheckingInventory && playerState != PlayerState.Paused;
    }
}
