/*
 * Drives a screen-space reaction icon during catching. The icon is shown only while fishing is in
 * the Catching state. Its animator flags follow the struggle and pull states. Each physics step it
 * moves to the screen position of the player's tracking point and is scaled by camera zoom.
 */
using UnityEngine;

public class ReactionController : MonoBehaviour
{
    [SerializeField] private Animator reactionAnimator;
    [SerializeField] private RectTransform reactionContainer;

    AnimationConstraintsController playerAnimationConstraint;

    private float startFieldOfView;
    private Vector2 baseSizeDelta;

    void Start()
    {
        playerAnimationConstraint = FindObjectOfType<AnimationConstraintsController>();
        baseSizeDelta = reactionContainer.sizeDelta;

        GameEvents.Cur.onFishingStateChanged += (fishingState, q) =>
        {
            reactionContainer.gameObject.SetActive(fishingState == FishingState.Catching);

            // The field of view at the moment catching begins becomes the reference for scaling.
            if(reactionContainer.gameObject.activeInHierarchy)
                startFieldOfView = Camera.main.fieldOfView;
        };
        GameEvents.Cur.onCatchingStateChanged += (newState, q) =>
        {
            switch(newState)
            {
                case CatchingStateEnum.Struggling:
                    reactionAnimator.SetBool("canPull", false);
                    reactionAnimator.SetBool("struggle", true);
                    break;
                case CatchingStateEnum.CanPull:
                    reactionAnimator.SetBool("struggle", false);
                    reactionAnimator.SetBool("canPull", true);
                    break;
            }
        };
    }

    private void FixedUpdate()
    {
        if(playerAnimationConstraint != null)
            reactionContainer.position = Camera.main.WorldToScreenPoint(playerAnimationConstraint.ReactionsTrackingPoint.position);

        // Maps the ratio of current to starting field of view from 2 down to 1. A start of 60 and
        // a current view of 30 give 0.5, so the icon is 1.5 times its base size. Lerp clamps, so
        // wider views stay at 1.
        var sizeInterpolationFactor = Mathf.Lerp(2, 1, MathUtils
            .GetNormalizedProportion(Camera.main.fieldOfView, 0, startFieldOfView));

        reactionContainer.sizeDelta = baseSizeDelta * sizeInterpolationFactor;
    }
}
