/*
 * Keeps two feet on the terrain each physics step by casting a ray one unit straight down from a
 * point footSpacing to the left or right of this object and snapping the foot to the hit point.
 * When the ray misses, the foot stays at its last hit point. Before any hit, that point is the
 * foot's start position moved stepSize forward for the right foot and backward for the left.
 */
using UnityEngine;

public class IKFootSolver : MonoBehaviour
{
    [SerializeField] private float footSpacing;
    [SerializeField] private Transform rFoot;
    [SerializeField] private Transform lFoot;
    [SerializeField] private LayerMask terrainLayer;
    [SerializeField] private float stepSize;
    [SerializeField] private float stepSpeed;

    private Vector3 newPosition;
    private Vector3 lastPositionR, lastPositionL;
    private bool isRight;

    private void Start()
    {
        lastPositionR = rFoot.position + transform.forward * (stepSize);
        lastPositionL = lFoot.position + transform.forward * (stepSize * -1);
    }

    private void FixedUpdate()
    {
        calculateFoot(lFoot, transform.right * -1, rFoot, ref lastPositionL);
        calculateFoot(rFoot, transform.right, lFoot, ref lastPositionR);
    }

    bool calculateFoot(Transform foot, Vector3 target, Transform otherFoot, ref Vector3 lastPos)
    {
        var ray = new Ray(transform.position + target * footSpacing, Vector3.down);
        newPosition = lastPos;

        if (Physics.Raycast(ray, out var info, 1, terrainLayer))
        {
            newPosition = info.point;
            lastPos = newPosition;
        }

        foot.position = newPosition;
        return Vector3.Distance(foot.position, newPosition) > 0.1f;
    }
}
