/*
 * Eases Time.timeScale toward a requested target in fixed steps and snaps it once it is close.
 * Pause and resume events set it to 0 or 1 at once and cancel any easing in progress.
 */
using UnityEngine;

public class TimeController : MonoBehaviour
{
    private float targetTimeScale;
    private float transitionSpeed;

    private bool canTransition;
    // Start is called before the first frame update
    void Start()
    {
        targetTimeScale = 0f;
        canTransition = false;

        GameEvents.Cur.onTryToChangeTimeScale += (newTimeScale, transitionSpeed) => {
            SetNewTimeScale(newTimeScale, transitionSpeed);
        };

        GameEvents.Cur.onGamePaused += () =>
        {
            canTransition = false;
            Time.timeScale = 0f;
            targetTimeScale = 0f;
        };

        GameEvents.Cur.onGameResumed += () => 
        {
            canTransition = false;
            Time.timeScale = 1f;
            targetTimeScale = 1f;
        };
    }

    private void FixedUpdate()
    {
        if (canTransition) {
            // Each step closes the fraction fixedDeltaTime * transitionSpeed of the remaining gap.
            // With 0.02 and 5 that is 10%, so going from 1 toward 0 reads 0.9, then 0.81, and so
            // on.
            Time.timeScale = Mathf.Lerp(Time.timeScale, targetTimeScale, Time.fixedDeltaTime * transitionSpeed);
        }

        // Break when good enough
        if (Mathf.Abs(Time.timeScale - targetTimeScale) < .01f)
        {
            // The snap finishes the approach, which the Lerp alone only nears, and it stops the
            // easing. It also runs when no transition is active.
            Time.timeScale = targetTimeScale;
            canTransition = false;
        }
    }

    void SetNewTimeScale(float newTimeScale, float transitionSpeed)
    {
        targetTimeScale = newTimeScale;
        this.transitionSpeed = transitionSpeed;
        canTransition = true;
    }
}
