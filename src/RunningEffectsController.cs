/*
 * Plays a running dust particle effect when a running event reports a speed above the threshold,
 * and stops it on any other report. A latch keeps the effect from being restarted while running
 * continues.
 */
using UnityEngine;

public class RunningEffectsController : MonoBehaviour
{
    [SerializeField] private ParticleSystem runningParticleSystem;
    [SerializeField] private float dustEffectSpeedThreshold;
    /// <summary>
    /// Latch that lets repeated above-threshold running events start the effect only once; only the
    /// stop branch sets it back to true.
    /// </summary>
    private bool canPlayDustEffect;
    private void Start()
    {
        canPlayDustEffect = true;
        GameEvents.Cur.onRunningStateChanged += (isRunning, curSpeed) =>
        {
           if (isRunning && curSpeed > dustEffectSpeedThreshold) // Start to run, start particle
            {
               if (canPlayDustEffect)
                {
                    runningParticleSystem.Play();
                    canPlayDustEffect = false;
                }
            } else // Stop running
            {
                // Passing false stops only this system and not its child systems.
                runningParticleSystem.Stop(false);
                canPlayDustEffect = true;
            }
        };
    }
}
