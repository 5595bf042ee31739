/*
 * Drives the bucket used in the catch's finish animation. The bucket and its chain constraints are
 * active only in the FinishAnimation state. Backward input places the bucket's target at radius in
 * front of the input direction, raised by bucketHeight. FixedUpdate eases the bucket toward that
 * target every physics step.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class BucketDirectionController : MonoBehaviour
{
    [SerializeField]
    private Transform bucket;
    [SerializeField]
    private PlayerController playerController;
    [SerializeField]
    private float speed;
    [SerializeField]
    private Object[] chainConstraints;
    [SerializeField]
    private float radius;
    [SerializeField]
    private float bucketHeight;

    private bool usingBucket;
    private Vector3 targetPosition;

    private void Start()
    {
        GameEvents.Cur.onFishingStateChanged += (FishingState fishingState, FishProperties q) => {
            usingBucket = fishingState == FishingState.FinishAnimation;
            bucket.gameObject.SetActive(usingBucket);

            // Each element of chainConstraints is cast to IRigConstraint by the foreach, so every
            // entry must implement it.
            foreach (IRigConstraint item in chainConstraints)
            {
                item.weight = usingBucket ? 1 : 0;
            }
        };
    }

    private void Update()
    {
        if (usingBucket)
        {
            //Ajusta a posição de pegar o peixe para levar o peixe na frente do player  
            Vector3 newForward = playerController.InputDirectionForward;
            // The target moves only while there is input with a negative y component; otherwise
            // the bucket keeps its last target.
            if (playerController.CurrentInput.magnitude > 0 && playerController.CurrentInput.y < 0)
            {
                targetPosition = GetBucketPositionRelativeToPlayer((newForward) * radius);
                bucket.forward = newForward;
            }
        }
    }

    private void FixedUpdate()
    {
        // Runs even when the bucket is unused, so the bucket keeps easing toward the last target
        // position.
        bucket.position = Vector3.Lerp(bucket.position, targetPosition, Time.deltaTime * speed);
    }

    //Decide se o player irá pegar levar o peixe para a direita ou esqyerda, de forma randomica
    public Vector3 GetBucketDirection(float minAngle, float maxAngle, Vector3 forward)
    {
        int rand = 1;
        // Range(0, 2) on ints returns 0 or 1, giving an even choice of side.
        if(UnityEngine.Random.Range(0, 2) == 1)
        {
            rand = 1;
        }
        else
        {
            rand = -1;
        }

        // Rotates forward about the Y axis by a random angle on the chosen side. With min 30, max
        // 60 and rand -1, a roll of 45 gives -45 degrees, and the result is scaled to radius.
        return Quaternion.Euler(0, UnityEngine.Random.Range(minAngle, maxAngle) * rand, 0) * forward * radius;
    }

    public Vector3 GetBucketPositionRelativeToPlayer(Vector3 direction)
    {
        // Offsets from the player model's world position and then lifts the result by
        // bucketHeight.
        Vector3 bucketPos = direction + playerController.PlayerModel.position;
        bucketPos.y += bucketHeight;

        return bucketPos;
    }
}
