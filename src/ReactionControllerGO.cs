/*
 * World-space form of the reaction icon. A LookAtConstraint fed with the main camera turns the
 * container toward it. The container is active only in the Catching fishing state, and the
 * struggle and pull animator flags follow the catching state.
 */
using UnityEngine;
using UnityEngine.Animations;

public class ReactionControllerGO : MonoBehaviour
{
    [SerializeField] private Animator reactionAnimator;
    [SerializeField] private GameObject reactionContainer;
    [SerializeField] private LookAtConstraint constraint;

    private PlayerController player;
    private float startFieldOfView;
    private Vector2 baseScale;

    void Start()
    {
        player = FindObjectOfType<PlayerController>();
        baseScale = reactionContainer.transform.localScale;

        var source = new ConstraintSource();
        source.sourceTransform = Camera.main.transform;
        // Weight 1 gives the camera full influence on the constraint's look direction.
        source.weight = 1;
        constraint.AddSource(source);

        GameEvents.Cur.onFishingStateChanged += (fishingState, q) =>
        {
            reactionContainer.gameObject.SetActive(fishingState == FishingState.Catching);

            if (reactionContainer.gameObject.activeInHierarchy)
                startFieldOfView = Camera.main.fieldOfView;
        };
        GameEvents.Cur.onCatchingStateChanged += (newState, q) =>
        {
            switch (newState)
            {
                case CatchingStateEnum.Struggling:
                    // Each case clears the other flag first, so only one of the two animator bools
                    // is true at a time.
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
    { }
}
