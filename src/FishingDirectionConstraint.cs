/*
 * Eases an aim target and the fishing rod toward a point chosen each frame. While fishing with the
 * stick pulled back (negative y), the point lies on a circle of the given radius set by the stick;
 * otherwise it sits straight above at the given height. The aim constraint is switched on when
 * fishing starts and off when the caught animation starts or state resets. While it is off, the
 * rod eases to its default position instead.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.Rendering.UI;

public class FishingDirectionConstraint : MonoBehaviour
{
    [Header("Body")]
    [SerializeField] private Transform target;
    [SerializeField] private float height;
    [SerializeField] private float radius;
    [SerializeField] private PlayerController playerController;
    [SerializeField] private MultiAimConstraint multiAimConstraint;
    [SerializeField] private float transitionSpeed;

    [Header("FishingRod")]
    [SerializeField] private Transform fishingRod;
    [SerializeField] private Transform defaultPosition;

    private Vector3 targetPosition;

    private void Start()
    {
        GameEvents.Cur.onFishingStarted += () => multiAimConstraint.weight = 1f;
        GameEvents.Cur.onCaughtAnimationStart += () => multiAimConstraint.weight = 0f;
        GameEvents.Cur.onResetState += () => multiAimConstraint.weight = 0f;
    }

    private void Update()
    {
        // The target point is rebuilt from zero every frame, so releasing the stick sends it back
        // above the centre.
        targetPosition = Vector3.zero;
        targetPosition.y = height;

        if (playerController.PlayerState == PlayerState.Fishing && playerController.CurrentInput.y < 0) {
            // Stick x maps to local x and stick y to local z.
            Vector2 circlepos = playerController.CurrentInput * radius;
            (targetPosition.x, targetPosition.z) = (circlepos.x, circlepos.y);

        }

        // Lerp by deltaTime times speed moves a fixed fraction of the remaining distance each
        // frame, easing in toward the target.
        target.localPosition = Vector3.Lerp(target.localPosition, targetPosition, Time.deltaTime * transitionSpeed);
        if (multiAimConstraint.weight == 0f) {
            fishingRod.localPosition = Vector3.Lerp(fishingRod.localPosition, defaultPosition.localPosition, Time.deltaTime * transitionSpeed);
            return;
        }
        fishingRod.localPosition = Vector3.Lerp(fishingRod.localPosition, targetPosition, Time.deltaTime * transitionSpeed);
    }
}
