/*
 * Drives the fishing HUD each frame from the Fishing component's build-up values. Two ring
 * indicators scale between a minimum and maximum size, their alpha follows a curve, and the throw
 * bar's fill tracks the throw force. A failed precision check tints the rhythm ring with an error
 * color, which gives way to the normal color once errorFeedbackTime has passed.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIIndicatorController : MonoBehaviour
{
    [SerializeField] private Fishing fishing;

    [SerializeField] private Image catchingIndicator;
    [SerializeField] private Image catchingRythmIndicator;
    [SerializeField] private float maxCatchingIndicatorSize;
    [SerializeField] private float minCatchingIndicatorSize;
    [SerializeField] private Image throwingIndicator;

    [SerializeField] private AnimationCurve alphaCurve;

    [SerializeField] private Color errorFeedbackColor;
    [SerializeField] private Color normalColor;
    [SerializeField] private float errorFeedbackTime;

    private Color curColor;
    /// <summary>
    /// Counts up all the time and resets whenever it passes errorFeedbackTime; until the first
    /// reset, curColor is the default fully transparent black.
    /// </summary>
    private float curTimeBuildUp;
    // Start is called before the first frame update
    void Start()
    {
        curTimeBuildUp = 0f;

        GameEvents.Cur.onFailedPrecisionCheck += () => {
            curColor = errorFeedbackColor;
            // Restarting the timer keeps the error color for a full errorFeedbackTime.
            curTimeBuildUp = 0f;
            catchingRythmIndicator.color = curColor;
        };
    }

    // Update is called once per frame
    void Update()
    {
        curTimeBuildUp += Time.deltaTime;

        // Lerp clamps its fraction to 0..1; with sizes 0.5 and 1.5, a build-up of 0.5 gives a
        // scale of 1.0.
        float catchingScale = Mathf.Lerp(minCatchingIndicatorSize , maxCatchingIndicatorSize, fishing.CatchBuildUp);
        float catchingRythmScale = Mathf.Lerp(minCatchingIndicatorSize, maxCatchingIndicatorSize, fishing.CatchRythmBuildUp);

        if(curTimeBuildUp > errorFeedbackTime) {
            curTimeBuildUp = 0f; 
            curColor = normalColor;

            }

        Color catchingColor = catchingIndicator.color;
        // Starts from the ring's present color and moves toward curColor by the rhythm build-up
        // each frame, so at zero build-up the color does not change.
        Color catchingRythmColor = Color.Lerp(catchingRythmIndicator.color, curColor, fishing.CatchRythmBuildUp);

        catchingIndicator.rectTransform.localScale = new Vector3(catchingScale, catchingScale, catchingScale);
        catchingRythmIndicator.rectTransform.localScale = new Vector3(catchingRythmScale, catchingRythmScale, catchingRythmScale);

        catchingColor.a = alphaCurve.Evaluate(fishing.CatchBuildUp);
        // Alpha follows CatchRythmUIBuildUp, while scale and tint use CatchRythmBuildUp.
        catchingRythmColor.a = alphaCurve.Evaluate(fishing.CatchRythmUIBuildUp);

        catchingIndicator.color = catchingColor;
        catchingRythmIndicator.color = catchingRythmColor;

        throwingIndicator.fillAmount = fishing.ThrowingForceBuildUp;
    }
}
