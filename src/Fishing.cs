/*
 * Runs the fishing minigame as a state machine that FixedUpdate steps through: Idle,
 * ChargingThrow, Throw, Baiting, Catchable, Catching, FinishAnimation and Finish. When the
 * fishing-end event fires, the machine goes back to Idle. The input callbacks set in Awake only
 * record button flags, except Interact during Catchable, which hooks the fish at once. FixedUpdate
 * compares each flag with its copy from the previous step to detect new presses. Steps that depend
 * on other objects arrive through GameEvents: the try-to-start result, the float hitting water,
 * the caught animation ending, the bucket result and a dialog closing. Every state change goes
 * through ChangeFishingState, which broadcasts the new state together with the current
 * fishProperties.
 */
using UnityEngine;

public class Fishing : MonoBehaviour
{
    [SerializeField] private PlayerController playerController;
    [SerializeField] private FishCaughtMotion fishCaughtMotion;
    [SerializeField] private FishMovement fishMovement;
    [SerializeField] private FishProperties fishProperties;
    /// <summary>
    /// Scales the player's stick direction before it is handed to FishMovement on each successful
    /// pull.
    /// </summary>
    [SerializeField] public float pullSpeed;

    [Header("Throwing")]
    [SerializeField] private Transform startingPosition;
    [SerializeField] private float minThrowForce;
    [SerializeField] private float maxThrowForce;
    [SerializeField] private float forceBuildUpRate;
    [SerializeField] private float maxTimeInThrowState;
    [SerializeField] private float throwAngle;

    [Header("FishMovement")]
    [SerializeField] private float floatPosition;
    [SerializeField] private Transform bucket;

    // Private
    private CameraController cameraController;
    private Vector3 fishingTargetInputDirection;
    private Vector3 bucketTargetInputDirection;
    private BucketDirectionController bucketDirectionController;
    /// <summary>
    /// lastFishingState holds the state before the most recent change; Start seeds it with Finish.
    /// </summary>
    private FishingState fishingState, lastFishingState;
    /// <summary>
    /// Set on every Catching step: CanPull while catchBuildUp is exactly 1, Struggling otherwise.
    /// </summary>
    private CatchingStateEnum catchingState;
    private WaterFloat fishingFloat;
    private bool fireInput, lastFireInput;
    private bool interactInput, lastInteractInput;
    private bool canBuildUpForce;
    private bool catchBuildUpNotified;
    /// <summary>
    /// Index into fishProperties.catchingStages_1. It rises by one on each successful pull and
    /// falls by one, never below 0, on a precision miss or a flee timeout. It is set to 0 when a
    /// cast starts and when the fish is caught.
    /// </summary>
    private int curCatchingStage;
    /// <summary>
    /// Passed by reference to MathUtils.HandleBuildUpCircular, and set back to 1 after each pull
    /// attempt.
    /// </summary>
    private int catchRythmDirection = 1;
    private float timeInThrowState;
    /// <summary>
    /// throwingForceBuildUp stays between minThrowForce and maxThrowForce while charging;
    /// catchBuildUp counts as full only when it equals exactly 1f.
    /// </summary>
    private float catchBuildUp, catchRythmBuildUp, catchRythmUIBuildUp, throwingForceBuildUp;
    /// <summary>
    /// Timers in seconds: flee time off target while Catching (checked against fleaTime), time
    /// waiting for a bite (against curBaitTime) and time the bite stays open (against catchGap).
    /// </summary>
    private float fleaTimeBuildUp, baitTimeBuildUp, catchableTimeBuildUp;

    /// <summary>
    /// Written by the bucket-catch result and read later, when the result dialog closes.
    /// </summary>
    private bool gotFish;
    private float curBaitTime;
    private bool isFloatToRight;

    public FishingState FishingState => fishingState;
    /// <summary>
    /// Finds the first WaterFloat in the scene on first use and caches it.
    /// </summary>
    private WaterFloat FishingFloat {
        get {
            if (fishingFloat == null) {
                fishingFloat = FindObjectOfType<WaterFloat>();
            }
            return fishingFloat;
        }
    }
    public float CatchBuildUp => catchBuildUp;
    public float CatchRythmBuildUp => catchRythmBuildUp;
    public float CatchRythmUIBuildUp => catchRythmUIBuildUp;
    /// <summary>
    /// Charge as a fraction of the force range. Example: min 5, max 15 and a build-up of 10 give
    /// (10 - 5) / 10 = 0.5.
    /// </summary>
    public float ThrowingForceBuildUp => (throwingForceBuildUp - minThrowForce) / (maxThrowForce - minThrowForce);

    private void Awake()
    {
        InputHandler inputHandler = FindObjectOfType<InputHandler>();
        PlayerInput playerInput = inputHandler.GetPlayerInput();

        playerInput.CharacterControls.Fire.performed += ctx => fireInput = ctx.ReadValueAsButton();
        playerInput.CharacterControls.Fire.canceled += ctx => fireInput = false;

        // Hooking happens inside the input callback rather than in FixedUpdate, so a press during
        // Catchable takes effect before the next physics step.
        playerInput.CharacterControls.Interact.performed += ctx => { interactInput = ctx.ReadValueAsButton();
            if (fishingState == FishingState.Catchable) {
                catchableTimeBuildUp = 0;
                FishGotTheBait();
            }
        };
        playerInput.CharacterControls.Interact.canceled += ctx => interactInput = false;
    }

    private void Start()
    {
        cameraController = FindObjectOfType<CameraController>();
        fishingState = FishingState.Idle;
        lastFishingState = FishingState.Finish;

        // The float's water contact only matters while in Throw; BaitHitWater checks this.
        GameEvents.Cur.onFloatHitWater += () => BaitHitWater();
        // Any fishing end, whether caught, cancelled or tutorial-driven, returns the machine to
        // Idle through this handler.
        GameEvents.Cur.onFishingEnd += (FishProperties property) => ChangeFishingState(FishingState.Idle);
        // Shows the fish's description or a flee message, then enters Finish. Leaving Finish waits
        // for that dialog to close (handler below).
        GameEvents.Cur.onBucketCatchEnd += (bool gotFish) => {
            this.gotFish = gotFish;
            if (gotFish)
                GameEvents.Cur.OnShowMessage(fishProperties.GetDescription(), null, DialogType.Confirm);
            else
                GameEvents.Cur.OnShowMessage("Fish fleed", null, DialogType.Confirm);
            ChangeFishingState(FishingState.Finish);
        };
        // The dialog end is acted on only in Finish. It reports the caught fish, or null, which
        // also returns to Idle through the fishing-end handler.
        GameEvents.Cur.onDialogEnd += (CharacterProperties q, bool c, bool missionCompleted) => {
            if(fishingState == FishingState.Finish) {
                if (gotFish) {
                    GameEvents.Cur.OnFishingEnd(fishProperties);
                    GameEvents.Cur.OnResetState();
                } else {
                    GameEvents.Cur.OnFishingEnd(null);
                    GameEvents.Cur.OnResetState();
                }
            }
        };
        GameEvents.Cur.onCaughtAnimationEnd += () => {
            // Compares the bucket direction chosen in FishCaught with where the player is
            // pointing. Example: with a threshold of 30, an angle of 20 counts as caught.
            float bucketAngleToTarget = RotationUtils.CheckAngleBetweenVectors(bucketTargetInputDirection, playerController.ModelInputDirection);
            bool gotFish = bucketAngleToTarget < fishProperties.bucketAngleThreshold;
            GameEvents.Cur.OnBucketCatchEnd(gotFish);
        };
        GameEvents.Cur.onTryToStartFishingResult += (bool success) => {
            if (success) {
                // The charged force is rounded, so 7.6 becomes 8. The force is then reset to the
                // minimum for the next charge.
                StartFishing(Mathf.RoundToInt(throwingForceBuildUp), playerController.PlayerModel.forward);
                throwingForceBuildUp = minThrowForce;
            } else {
                // A refused start ends fishing without sending OnResetState.
                CancelFishing(false);
            }
        };

        bucketDirectionController = FindObjectOfType<BucketDirectionController>();
        throwingForceBuildUp = minThrowForce;
        // fishingState was set to Idle above, so this call returns early and broadcasts nothing.
        ChangeFishingState(FishingState.Idle);
    }

    private void FixedUpdate()
    {
        // While the player is talking, nothing below runs, including the update of the last-input
        // copies.
        if (playerController.PlayerState == PlayerState.Talking) {
            if (playerController.PlayerState == PlayerState.Fishing)
                CancelFishing(true);
            return;
        }

        // Clearing the timer outside Throw makes each throw's timeout start from zero.
        if (fishingState != FishingState.Throw)
            timeInThrowState = 0;

        switch (fishingState) {
            case FishingState.Idle:
                // return, not break: while fishing can't start, the last-input copies are not
                // updated either.
                if(!playerController.CanStartFishing())
                    return;
                HandleInputIdle();
                break;

            case FishingState.ChargingThrow:
                if(!playerController.CanStartFishing())
                    return;
                HandleInputChargingThrow();
                break;

            case FishingState.Throw:
                timeInThrowState += Time.fixedDeltaTime;
                // If the float has not reported hitting water within maxTimeInThrowState, the cast
                // is abandoned.
                if(timeInThrowState > maxTimeInThrowState) {
                    timeInThrowState = 0;
                    CancelFishing();
                }
                break;

            case FishingState.Baiting:
                baitTimeBuildUp += Time.fixedDeltaTime;
                // A new Interact press while waiting for a bite reels in and ends the cast.
                if (IsNewInteractInput())
                    CancelFishing(true);
                if (baitTimeBuildUp > curBaitTime) {
                    baitTimeBuildUp = 0;
                    FindFish();
                }
                break;

            case FishingState.Catchable:
                // Multiplying by timeScale stretches the bite window under slow motion. At
                // timeScale 0.5 each step adds half as much, so reaching catchGap takes twice as
                // many fixed steps.
                catchableTimeBuildUp += Time.fixedDeltaTime * Time.timeScale;
                if (catchableTimeBuildUp > fishProperties.catchGap) {
                    catchableTimeBuildUp = 0;
                    FishNotEngaged();
                }
                break;

            case FishingState.Catching:
                // The target direction must be computed first, because HandleOrientationInput
                // compares the stick against it.
                CalculatePlayerInputDirection();
                HandleOrientationInput();
                CheckFloatIsToTheRight();
                HandleBuildUps();
                break;

            case FishingState.FinishAnimation:
                break;

            case FishingState.Finish:
                break;
        }

        // These copies let IsNewFireInput and IsNewInteractInput detect a press only on the step
        // it begins.
        lastFireInput = fireInput;
        lastInteractInput = interactInput;
    }
    private void HandleInputIdle()
    {
        // canBuildUpForce ensures that one press starts only one charge; it is cleared on release
        // or abort.
        if (IsNewFireInput() && !canBuildUpForce) {
            canBuildUpForce = true;
            ChangeFishingState(FishingState.ChargingThrow);
        }
    }

    private void HandleInputChargingThrow()
    {
        if (!canBuildUpForce) return;

        // Interact while charging aborts the throw and drops the force to 0.
        if (interactInput) {
            canBuildUpForce = false;
            throwingForceBuildUp = 0;
            ChangeFishingState(FishingState.Idle);
            return;
        }
        if (fireInput) {
            // Holding Fire adds forceBuildUpRate per second. Example: rate 10 with a 0.02 step
            // adds 0.2 per step. The clamp lifts a reset value of 0 straight to minThrowForce.
            throwingForceBuildUp += Time.fixedDeltaTime * forceBuildUpRate;
            throwingForceBuildUp = Mathf.Clamp(throwingForceBuildUp, minThrowForce, maxThrowForce);
        } else if (lastFireInput) {
            canBuildUpForce = false;
            GameEvents.Cur.TryToStartFishing();
            return;
        }
    }

    private void BaitHitWater()
    {
        if(fishingState == FishingState.Throw) {
            ChangeFishingState(FishingState.Baiting);
            // fishProperties was picked in StartFishing, so each cast waits a fresh random time
            // within that fish's bait range.
            curBaitTime = Random.Range(fishProperties.minBaitTime, fishProperties.maxBaitTime);
        }
    }

    private void FindFish()
    {
        if(fishingState == FishingState.Baiting) {
            ChangeFishingState(FishingState.Catchable);
            // The downward impulse on the float signals the bite at the moment the state becomes
            // Catchable.
            FishingFloat.Rb.AddForce(Vector3.down * fishProperties.foundRecoilSpeed, ForceMode.Impulse);
        }
    }

    private void FishGotTheBait()
    {
        // This method does no state check of its own; the Interact callback calls it only in
        // Catchable.
        ChangeFishingState(FishingState.Catching);
        StartMovingFish();
        GameEvents.Cur.FishHooked();
    }

    private void StartMovingFish()
    {
        FishingFloat.SetFloatPosition(floatPosition);
        fishMovement.StartMovingFish(fishProperties, FishingFloat, playerController.PlayerModel.forward);
    }

    private void FishNotEngaged()
    {
        if (fishingState == FishingState.Catchable) {
            CancelFishing();
        }
    }

    /// <summary>
    /// The bar rises while the stick is within angleThreshold of the float direction. Off target,
    /// it falls and the flee timer runs.
    /// </summary>
    private void HandleOrientationInput()
    {
        int increase;

        if (RotationUtils.CheckAngleBetweenVectors(playerController.ModelInputDirection, fishingTargetInputDirection) < fishProperties.angleThreshold) {
            increase = 1;
            fleaTimeBuildUp = 0;
        } else {
            increase = -1;
            fleaTimeBuildUp += Time.fixedDeltaTime;
        }
        // Holding the stick on target pulls the line, which slows the fish's tugs.
        fishMovement.SetPlayerPulling(increase == 1);

        MathUtils.HandleBuildUpLinear(fishProperties.catchingStages_1[curCatchingStage].speed, increase, ref catchBuildUp);

        // Exactly 1 is treated as full, which unlocks pulling.
        if (catchBuildUp == 1f) {
            ChangeCatchingState(CatchingStateEnum.CanPull);
        } else {
            ChangeCatchingState(CatchingStateEnum.Struggling);
        }

        // OnCatchBuildUpFull fires once each time the bar fills; the flag is re-armed only after
        // the bar drops below 1.
        if (catchBuildUp == 1f && catchBuildUpNotified == false) {
            catchBuildUpNotified = true;
            GameEvents.Cur.OnCatchBuildUpFull();
        }
        if (catchBuildUp < 1f && catchBuildUpNotified == true) {
            catchBuildUpNotified = false;
        }
    }

    private void CalculatePlayerInputDirection()
    {
        Vector3 playerPosition = playerController.PlayerModel.position;
        // Moving the player to the float's height keeps the target direction horizontal.
        playerPosition.y = FishingFloat.Rb.position.y;
        if (fishingState == FishingState.Catching)
            fishingTargetInputDirection = (FishingFloat.Rb.position - playerPosition).normalized;
        else
            fishingTargetInputDirection = playerController.PlayerModel.forward;
    }

    private void CheckFloatIsToTheRight()
    {
        // The direction is measured from a point one unit in front of the player to the float.
        Vector3 direction = FishingFloat.transform.position - (playerController.PlayerModel.position + playerController.PlayerModel.forward);
        float angle = Vector3.SignedAngle(direction, playerController.PlayerModel.forward, Vector3.up);

        bool isToTheRight = false;
        // Below -5 degrees counts as right. Angles of -5 to 5, or above 5, count as not right.
        if (angle > 5) {
            isToTheRight = false;
        } else if (angle < -5) {
            isToTheRight = true;
        }

        cameraController.FishingCameraDirectionChange(isToTheRight);
        isFloatToRight = isToTheRight;
    }

    private void HandleBuildUps()
    {
        // When the flee timer runs out, the fish wins a stage back, or the cast ends if it is
        // already at stage 0.
        if (fleaTimeBuildUp > fishProperties.fleaTime) {
            fleaTimeBuildUp = 0;
            FishingFailed();
            return;
        }

        // The rhythm value is advanced each step. Outside CanPull it is then zeroed, and the UI
        // value is driven down from zero.
        MathUtils.HandleBuildUpCircular(fishProperties.catchingStages_1[curCatchingStage].speed, ref catchRythmDirection, ref catchRythmBuildUp);
        if (catchingState != CatchingStateEnum.CanPull) {
            catchRythmBuildUp = 0f;
            catchRythmUIBuildUp = 0f;
            MathUtils.HandleBuildUpLinear(fishProperties.catchingStages_1[curCatchingStage].speed, -1, ref catchRythmUIBuildUp);
        } else {
            MathUtils.HandleBuildUpLinear(fishProperties.catchingStages_1[curCatchingStage].speed, 1, ref catchRythmUIBuildUp);
            // In CanPull, a new Interact press tries a pull. The rhythm restarts whether or not
            // the pull succeeds.
            if (IsNewInteractInput()) {
                TryToControlFish(playerController.ModelInputDirection);
                catchRythmBuildUp = 0f;
                catchRythmUIBuildUp = 0f;
                catchRythmDirection = 1;
            }
        }
    }

    private void FishingFailed()
    {
        if(fishingState == FishingState.Catching) {
            if (curCatchingStage > 0) {
                // The flee timer was already cleared, so the player gets a new full fleaTime at
                // the lower stage.
                curCatchingStage--;
                return;
            }
            CancelFishing();
        }
    }

    private void TryToControlFish(Vector3 direction)
    {
        // A mistimed press costs a stage, if above 0, and is announced through
        // OnFailedPrecisionCheck.
        if (!CheckPrecision()) {
            if (curCatchingStage > 0)
                curCatchingStage--;
            GameEvents.Cur.OnFailedPrecisionCheck();
            return;
        }

        if (catchingState == CatchingStateEnum.CanPull)
            PullFish(direction);
    }

    private void PullFish(Vector3 direction)
    {
        // True unless this is the last stage. Example: with 3 stages, pulls at stages 0 and 1
        // continue, and the pull at stage 2 catches the fish.
        bool fishCanKeepMoving = curCatchingStage < fishProperties.catchingStages_1.Length - 1;

        fishMovement.FishControlled(direction * pullSpeed, fishCanKeepMoving);

        // The event receives the stage index before it is incremented.
        GameEvents.Cur.OnFishControlled(!fishCanKeepMoving, curCatchingStage);

        curCatchingStage++;

        if (fishCanKeepMoving) {
            // Emptying the bar means the player must hold on target again before the next pull.
            catchBuildUp = 0f;
        } else {
            curCatchingStage = 0;
            FishCaught();
        }
    }

    private void FishCaught()
    {
        ChangeFishingState(FishingState.FinishAnimation);

        // The bucket direction stored here is what onCaughtAnimationEnd compares against the
        // stick.
        bucketTargetInputDirection = bucketDirectionController.GetBucketDirection(fishProperties.minBucketAngle, fishProperties.maxBucketAngle, playerController.PlayerModel.forward);
        fishCaughtMotion.MoveFish(fishProperties, playerController.PlayerModel.right, bucketDirectionController.GetBucketPositionRelativeToPlayer(bucketTargetInputDirection));

        GameEvents.Cur.CaughtAnimationStart();

        // End fishing base
        ResetFloat();
    }

    private void StartFishing(float force, Vector3 direction)
    {
        // The fish is chosen before the state change, so the Throw broadcast and the bait timing
        // use the new fish.
        fishProperties = FishPool.cur.GetRandomFish();
        Debug.Log(fishProperties.propName);

        ChangeFishingState(FishingState.Throw);

        // Moves this object to the player's position without its Y component.
        transform.position = playerController.PlayerPositionWithoutY;

        curCatchingStage = 0;

        GameEvents.Cur.OnWaterFloatThrow(direction, force, throwAngle, startingPosition.position);
        GameEvents.Cur.FishingStarted();
    }

    private void CancelFishing(bool resetProps = true)
    {
        // ResetBuildUps sets throwingForceBuildUp to 0, not to minThrowForce.
        ResetBuildUps();
        ResetFloat();

        GameEvents.Cur.OnFishingEnd(null);

        // resetProps decides whether OnResetState is sent; the default is true.
        if(resetProps)
            GameEvents.Cur.OnResetState();
    }

    // Check if the current rhythm is close to the ideal rhythm within the catching stage threshold
    private bool CheckPrecision()
    {
        // Example: with precision 0.1, a rhythm of 0.93 passes (0.07 < 0.1) and 0.85 fails.
        return Mathf.Abs(catchRythmBuildUp - 1f) < fishProperties.catchingStages_1[curCatchingStage].precision;
    }

    private bool IsNewFireInput()
    {
        return fireInput == true && lastFireInput == false;
    }

    public bool IsNewInteractInput()
    {
        return interactInput == true && lastInteractInput == false;
    }

    private void ResetFloat()
    {
        fishMovement.FishNotMoving();
        catchBuildUp = 0f;
    }

    private void ChangeFishingState(FishingState state)
    {
        // Repeated requests for the current state are ignored, so listeners never see duplicate
        // state events.
        if (state == fishingState)
            return;

        lastFishingState = fishingState;
        fishingState = state;

        Debug.Log(state);

        GameEvents.Cur.OnFishingStateChanged(state, fishProperties);
    }

    private void ChangeCatchingState(CatchingStateEnum newState)
    {
        if (catchingState == newState)
            return;

        catchingState = newState;
        // The broadcast carries the current stage so listeners know which stage the change belongs
        // to.
        GameEvents.Cur.OnCatchingStateChanged(newState, curCatchingStage);
    }

    private void ResetBuildUps()
    {
        baitTimeBuildUp = 0;
        catchBuildUp = 0;
        catchableTimeBuildUp = 0;
        fleaTimeBuildUp = 0;
        throwingForceBuildUp = 0;
    }
}
