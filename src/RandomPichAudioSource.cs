/*
 * Plays all AudioSources on this object with a shared random pitch factor drawn from
 * pitchModifierRange, applied to each source's pitch as captured at Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomPichAudioSource : MonoBehaviour
{
    [SerializeField]
    private Vector2 pitchModifierRange;

    private AudioSource[] audioSources;

    private float[] basePitchValue;

    private void Start()
    {
        audioSources = GetComponents<AudioSource>();

        List<float> pitches = new List<float>();

        for (int i = 0; i < audioSources.Length; i++)
        {
            pitches.Add(audioSources[i].pitch);
        }

        // The base pitches are stored once, so repeated plays multiply from the originals and do
        // not compound.
        basePitchValue = pitches.ToArray();
    }

    public void PlayAudioSources()
    {
        // One factor per call keeps all sources in tune with each other. For example, base 1.2 and
        // factor 0.9 give 1.08.
        float pitchModifier = UnityEngine.Random.Range(pitchModifierRange.x, pitchModifierRange.y);
        
        for (int i = 0; i < audioSources.Length; i++)
        {
            audioSources[i].pitch = basePitchValue[i] * pitchModifier;
            audioSources[i].Play();
        }
    }

    public void SetPitchRange(Vector2 pitchRange)
    {
        pitchModifierRange = pitchRange;
    }
}
