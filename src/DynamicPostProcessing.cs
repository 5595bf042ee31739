/*
 * Crossfades a day and a night post-processing volume based on Cozy's day progress. FixedUpdate
 * picks day or night and raises a change event only when the state switches, while Update blends
 * the volume weights toward that state.
 */
using DistantLands.Cozy;
using UnityEngine;
using UnityEngine.Rendering;

public class DynamicPostProcessing : MonoBehaviour
{
    [SerializeField] private CozyWeather cozyWeather;
    [SerializeField] private Volume dayVolume, nightVolume;
    [SerializeField] private float nightTimeOffset;
    [SerializeField] private float transitionSpeed;

    private TimeState curTimeState;

    private void Start()
    {
        curTimeState = TimeState.DAY;
        switch (curTimeState)
        {
            case TimeState.DAY:
                nightVolume.weight = 0;
                dayVolume.weight = 1;
                break;
            case TimeState.NIGHT:
                nightVolume.weight = 1;
                dayVolume.weight = 0;
                break;
        }
    }

    private void FixedUpdate()
    {
        float currentDayPercentage = cozyWeather.GetCurrentDayPercentage() * 100;

        // Example: with nightTimeOffset 20, anything below 20% or above 80% of the day counts as
        // night.
        if (currentDayPercentage < nightTimeOffset || currentDayPercentage > 100 - nightTimeOffset)
        {
            ChangeTime(TimeState.NIGHT);
        }
        else
        {
            ChangeTime(TimeState.DAY);
        }
    }

    private void Update()
    {
        switch (curTimeState)
        {
            case TimeState.DAY:
                ChangeTimeVolume(nightVolume, dayVolume);
                break;
            case TimeState.NIGHT:
                ChangeTimeVolume(dayVolume, nightVolume);
                break;
        }
    }

    /// <summary>
    /// Eases both weights each frame. With transitionSpeed 2 and a 0.02 s frame, each closes 4% of
    /// its gap; once the new weight passes 0.9, both snap to 0 and 1.
    /// </summary>
    private void ChangeTimeVolume(Volume oldVolume, Volume newVolume)
    {
        if (newVolume.weight > 0.9)
        {
            oldVolume.weight = 0;
            newVolume.weight = 1;
        }
        else
        {
            oldVolume.weight = Mathf.Lerp(oldVolume.weight, 0, Time.deltaTime * transitionSpeed);
            newVolume.weight = Mathf.Lerp(newVolume.weight, 1, Time.deltaTime * transitionSpeed);
        }
    }

    private void ChangeTime(TimeState timeState)
    {
        // Raising the event only on a change keeps subscribers from being called every fixed step.
        if (timeState == curTimeState) return;
        curTimeState = timeState;
        GameEvents.Cur.OnTimeStateChanged(curTimeState);
    }
}
