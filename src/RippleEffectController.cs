/*
 * Plays and stops an assigned particle system on request, and stops and clears it whenever the
 * component is enabled.
 */
using UnityEngine;

public class RippleEffectController : MonoBehaviour
{
    [SerializeField] private ParticleSystem sys;

    public void Play()
    {
        sys?.Play();
    }

    public void Stop()
    {
        sys?.Stop();
    }

    private void OnEnable()
    {
        sys?.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }
}
