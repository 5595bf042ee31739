/*
 * Forwards a local OnStep call to the global step event.
 */
using UnityEngine;

public class StepAudioInterceptor : MonoBehaviour
{
    public void OnStep()
    {
        GameEvents.Cur.OnStep();
    }
}
