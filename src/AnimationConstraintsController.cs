/*
 * Steers the character's head-aim rig toward points of interest. Fishing and catch events set the
 * target to fixed transforms, and each physics step can replace it with the nearest interactable
 * collider in a box in front of the player. Update then moves the head-look transform toward the
 * target, or toward a point one unit ahead of the player model when there is none. It also blends
 * the aim constraint's weight in or out. ChangeTarget is the single place where currentTarget and
 * targetTransform are set together.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class AnimationConstraintsController : MonoBehaviour
{
    /// <summary>
    /// Read-only access to the serialized reactionsTrackingPoint field.
    /// </summary>
    public Transform ReactionsTrackingPoint => reactionsTrackingPoint;
    [SerializeField]
    private MultiAimConstraint multiAimConstraint;
    [SerializeField]
    private Transform fishingTarget;
    [SerializeField]
    private Transform fishCaughtTarget;
    [SerializeField]
    private RigBuilder rig;
    [SerializeField]
    private Vector3 visionBox;
    [SerializeField]
    private LayerMask interactableLayer;
    [SerializeField]
    private PlayerController playerController;
    [SerializeField]
    private Transform headLookConstraint;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float restDistance;
    [SerializeField]
    private Transform reactionsTrackingPoint;

    /// <summary>
    /// Cached copy of currentTarget.transform; Update reads it to choose the look position, and
    /// null means "look ahead".
    /// </summary>
    private Transform targetTransform;
    private WeightedTransform currentTarget;
    private float curWeight;
    /// <summary>
    /// Set only when CheckInteractablePoints picked the target. An empty scan therefore clears only
    /// a target that the scan itself chose, never one set by a fishing event.
    /// </summary>
    private bool changeTarget;


    public void OnDrawGizmos()
    {
    }

    private void Start()
    {
        GameEvents.Cur.onFloatHitWater += () => {
            ChangeTarget(new WeightedTransform(fishingTarget, 1));
        };

        GameEvents.Cur.onCaughtAnimationStart += () => {
            ChangeTarget(new WeightedTransform(fishCaughtTarget, 1));
        };

        GameEvents.Cur.onResetState += () =>
        {
            // A null transform with weight 0 returns the head to the look-ahead point.
            ChangeTarget(new WeightedTransform(null, 0));
        };

        ChangeTarget(new WeightedTransform(null, 0));
    }

    private void FixedUpdate()
    {
        if (playerController.CanLookAtInterestPoint())
        {
            CheckInteractablePoints();
        }
    }

    private void Update()
    {
        Vector3 position = playerController.PlayerModel.position + playerController.PlayerModel.forward;
        if (targetTransform != null)
        {
            position = targetTransform.position;
        }

        // Lerp factor is Time.deltaTime * speed; with speed 5 at 60 fps the head covers about 8%
        // of the remaining gap per frame.
        headLookConstraint.position = Vector3.Lerp(headLookConstraint.position, position, Time.deltaTime * speed);
        // The weight chosen here overrides whatever ChangeTarget stored, so only whether a target
        // exists matters. The constraint fades out once the head has settled within restDistance
        // of the look-ahead point.
        if (Vector3.Distance(headLookConstraint.position, position) < restDistance && targetTransform == null)
        {
            curWeight = 0;
        }
        else
        {
            curWeight = 1;
        }
        multiAimConstraint.weight = Mathf.Lerp(multiAimConstraint.weight, curWeight, Time.deltaTime * speed);
    }

    private void ChangeTarget(WeightedTransform newTarget)
    {
        curWeight = newTarget.weight;
        currentTarget = newTarget;
        targetTransform = currentTarget.transform;
    }

    private void CheckInteractablePoints()
    {
        // testar pra frente

        Collider[] hit = Physics.OverlapBox(playerController.PlayerModel.position + playerController.PlayerModel.forward * visionBox.z, visionBox,
            playerController.PlayerModel.rotation, interactableLayer);
        Transform closest = null;
        // Starting at twice visionBox.z caps the accepted distance. In the example above,
        // colliders 4 or more units from this object are ignored.
        var closestDistance = visionBox.z * 2;
        var distance = 0f;

        foreach (var item in hit)
        {
            // Distance is measured from this component's transform, not from the player model that
            // positions the box.
            distance = Vector3.Distance(transform.position, item.transform.position);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                closest = item.transform;
            }
        }

        // Keeps the current target, and skips a redundant ChangeTarget, when the nearest collider
        // is unchanged or when both are null.
        if (currentTarget.transform == closest)
        {
            return;
        }

        if (closest != null)
        {
            ChangeTarget(new WeightedTransform(closest, 1));
            changeTarget = true;
            return;
        }
        else if (changeTarget)
        {
            // Clears the target only if the scan had set it, then resets the flag so later empty
            // scans do nothing.
            ChangeTarget(new WeightedTransform(currentTarget.transform, 0));
            currentTarget.transform = null;
            targetTransform = null;
            changeTarget = false;
        }
    }
}
