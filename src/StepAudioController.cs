/*
 * Plays step sounds through a random-pitch audio source whenever the step event fires, using the
 * walk pitch range by default and the run range while running.
 */
using UnityEngine;

public class StepAudioController : MonoBehaviour
{
    private RandomPichAudioSource audioSource;

    [SerializeField] private Vector2 walkStepPitchRange;
    [SerializeField] private Vector2 runStepPitchRange;

    void Start()
    {
        audioSource = GetComponent<RandomPichAudioSource>();
        audioSource.SetPitchRange(walkStepPitchRange);

        GameEvents.Cur.onStep += () =>
        {
            PlaySound();
        };

        GameEvents.Cur.onRunningStateChanged += (isRunning, q) =>
        {
            if (isRunning)
                audioSource.SetPitchRange(runStepPitchRange);
            else
                audioSource.SetPitchRange(walkStepPitchRange);
        };
    }

    public void PlaySound()
    {
        audioSource.PlayAudioSources();
    }
}
