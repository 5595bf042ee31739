/*
 * Wanders a fish on the horizontal plane. Update counts time toward a random threshold below
 * directionChangeRate. When the threshold is passed, it either picks a new random heading or, if a
 * wall lies close ahead, turns around. It then eases the current yaw toward that heading.
 * FixedUpdate applies the eased yaw and sets the rigidbody velocity along the new forward, so
 * Update produces the angle and FixedUpdate consumes it.
 */
using UnityEngine;

public class FishSwimMovement : MonoBehaviour
{
    [SerializeField] private float speed;
    [SerializeField] private float directionChangeRate;
    [SerializeField] private float rotationSpeed;
    [SerializeField] private float rotationRange;
    [SerializeField] private LayerMask wallLayerMask;

    private Rigidbody rb;
    private float directionChangeBuildUp,
        turnSmoothVelocity,
        angle,
        targetAngle,
        nextDirectionRate;
    
    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        directionChangeBuildUp = 0;
        nextDirectionRate = Random.Range(0, directionChangeRate);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.black;
        Gizmos.DrawLine(transform.position, transform.position + Quaternion.Euler(0, targetAngle, 0) * Vector3.forward);
    }

    private void Update()
    {
        directionChangeBuildUp += Time.deltaTime;

        if (directionChangeBuildUp > nextDirectionRate)
        {
            // Probes 0.4 units along the target heading; a wall hit flips the heading by 180
            // degrees and returns early, skipping this frame's smoothing and keeping the old
            // threshold.
            if(Physics.Raycast(transform.position, Quaternion.Euler(0, targetAngle, 0) * Vector3.forward, 0.4f, wallLayerMask))
            {
                targetAngle += 180;
                directionChangeBuildUp = 0;
                return;
            }
            else
            {
                directionChangeBuildUp = 0;
                targetAngle = GetNewAngle();
                nextDirectionRate = Random.Range(0, directionChangeRate);
            }
        }

        angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref turnSmoothVelocity, rotationSpeed);
    }

    private float GetNewAngle()
    {
        // Headings span 0 to rotationRange degrees of world yaw, not an offset from the current
        // facing.
        return Random.Range(0f, rotationRange);
    }

    private void FixedUpdate()
    {
        transform.rotation = Quaternion.Euler(0f, angle, 0f);
        rb.velocity = transform.forward * speed * Time.fixedDeltaTime;
    }
}
