/*
 * Moves the fishing rod and blends the arm's chain IK as fishing progresses. State changes and
 * events only store a target transform, a rotation, a transition speed and an IK weight. Update
 * eases the IK weight toward its target, and FixedUpdate eases the rod's local rotation and world
 * position toward theirs. Because targetPosition is a Transform, the rod keeps following that
 * anchor as it moves.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class FishingRodPositionController : MonoBehaviour
{
    [SerializeField]
    private Transform fishingRod;
    [SerializeField]
    private Transform fishingPosition;
    [SerializeField]
    private Transform restPosition;
    [SerializeField]
    private ChainIKConstraint chainIKConstraint;
    [SerializeField]
    private Transform fishingTarget;
    [SerializeField]
    private RigBuilder rigBuilder;
    [SerializeField]
    private float tensionTransitionSpeed;
    [SerializeField]
    private int baseTransitionSpeed;
    [SerializeField]
    private int throwingTransitionSpeed;
    [SerializeField]
    private float tensionOnIdle;
    [SerializeField]
    private float tensionOnCatching;
    [SerializeField]
    private float tensionOnCharging;

    [SerializeField]
    private Vector3 idleRotation;
    [SerializeField]
    private Vector3 chargingRotation;
    [SerializeField]
    private Vector3 throwingRotation;

    // Private

    private int positionTransitionSpeed;
    private Transform targetPosition;
    private Quaternion targetRotation;
    float targetWeight;

    public void Start()
    {
        GameEvents.Cur.onCaughtAnimationStart += () =>
        {
            FishingRodRest();
        };

        GameEvents.Cur.onResetState += () => {
            FishingRodRest();
        };

        GameEvents.Cur.onFishHooked += () => {
            // Hooking a fish raises the IK weight target to the catching tension without moving
            // the rod.
            targetWeight = tensionOnCatching;
        };

        GameEvents.Cur.onFishingStateChanged += (FishingState newState, FishProperties prop) => {
            switch (newState)
            {
                case FishingState.Idle:
                    FishingRodRest();
                    break;
                case FishingState.ChargingThrow:
                    FishingRodChargingPosition();
                    break;
                case FishingState.Throw:
                    FishingRodThrowPosition();
                    break;
                case FishingState.Baiting:
                    FishingRodFishingPosition();
                    break;
            }
        };

        // Sets the initial targets before the transition speed is assigned.
        FishingRodRest();
        positionTransitionSpeed = baseTransitionSpeed;
        chainIKConstraint.data.target = fishingTarget;
        // The rig is rebuilt after the chain target is assigned, so the IK uses fishingTarget.
        rigBuilder.Build();
    }

    private void FishingRodRest()
    {
        targetPosition = restPosition;
        targetRotation = Quaternion.Euler(idleRotation.x, idleRotation.y, idleRotation.z);
        // Rest sets the IK weight to 0 at once instead of easing it, as well as setting its
        // target.
        chainIKConstraint.weight = 0;
        targetWeight = 0;
    }

    private void FishingRodThrowPosition()
    {
        targetPosition = fishingPosition;
        targetRotation = Quaternion.Euler(throwingRotation.x, throwingRotation.y, throwingRotation.z);
        positionTransitionSpeed = throwingTransitionSpeed;
    }

    private void FishingRodChargingPosition()
    {
        targetPosition = fishingPosition;
        targetRotation = Quaternion.Euler(chargingRotation.x, chargingRotation.y, chargingRotation.z);
        targetWeight = tensionOnCharging;
    }

    private void FishingRodFishingPosition()
    {
        positionTransitionSpeed = baseTransitionSpeed;
        targetPosition = fishingPosition;
        targetRotation = Quaternion.identity;
        targetWeight = tensionOnIdle;
    }
    
    public void Update()
    {
        // Weight approaches targetWeight by a fraction Time.deltaTime * tensionTransitionSpeed of
        // the gap each frame.
        chainIKConstraint.weight = Mathf.Lerp(chainIKConstraint.weight, targetWeight, Time.deltaTime * tensionTransitionSpeed);

    }

    public void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step. With speed 5 and a 0.02 s step,
        // the rod closes 10% of the gap per step.
        fishingRod.localRotation = Quaternion.Lerp(fishingRod.localRotation, targetRotation, (Time.deltaTime * positionTransitionSpeed));
        fishingRod.position = Vector3.Lerp(fishingRod.position, targetPosition.position, (Time.deltaTime * positionTransitionSpeed));
    }
}
