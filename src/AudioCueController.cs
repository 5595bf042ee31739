/*
 * Drives the background music and the catch feedback sounds from fishing game events. Start builds
 * the pitch list and subscribes handlers on GameEvents.Cur. Baiting switches to song 1 at
 * intensity 0 and builds one pitch per catching stage, hooking raises song 1 to intensity 1, and a
 * reset returns to song 0. Each controlled stage plays the success clip at that stage's pitch on
 * the shared base source, while a failed precision check plays the failed clip at pitch 1. The
 * pitch list is the state shared between the Baiting handler and the stage handler, so Baiting
 * must arrive before any stage.
 */
using System.Collections.Generic;
using SimpleAudioManager;
using UnityEngine;

public class AudioCueController : MonoBehaviour
{
    [SerializeField]
    private Manager manager;

    [SerializeField]
    private AudioSource baseAudioSource;

    [SerializeField]
    private AudioClip fishingFailedAudioClip, fishingSuccessAudioClip;

    /// <summary>
    /// One pitch per catching stage of the current fish, rebuilt by SetupStages on every Baiting.
    /// </summary>
    private List<float> audioSourcePitches;
    
    private void Start()
    {
        audioSourcePitches = new List<float>();
        
        GameEvents.Cur.onFishingStateChanged += (FishingState fishingState, FishProperties fishProperties) =>
        {
            if (fishingState == FishingState.Baiting)
            {
                Manager.PlaySongOptions options = new Manager.PlaySongOptions();
                options.song = 1;
                options.intensity = 0;
                options.blendInTime = 1f;
                options.blendOutTime = 2f;

                manager.PlaySong(options);
                SetupStages(fishProperties.catchingStages_1.Length);
            }
        };

        GameEvents.Cur.onFishHooked += () =>
        {
            Manager.PlaySongOptions options = new Manager.PlaySongOptions();
            options.song = 1;
            options.intensity = 1;
            options.blendInTime = .5f;
            options.blendOutTime = .5f;

            manager.PlaySong(options);
        };

        GameEvents.Cur.onResetState += () =>
        {
            Manager.PlaySongOptions options = new Manager.PlaySongOptions();
            options.song = 0;
            options.intensity = 0;
            options.blendInTime = 2f;
            options.blendOutTime = .5f;

            manager.PlaySong(options);
        };

        GameEvents.Cur.onFishControlled += (bool isLastStage, int stage) =>
        {
            // stage indexes the table built at Baiting, so it must be below that fish's
            // catchingStages_1 length.
            baseAudioSource.pitch = audioSourcePitches[stage];
            baseAudioSource.clip = fishingSuccessAudioClip;
            Debug.Log(audioSourcePitches[stage]);
            baseAudioSource.Play();
        };

        GameEvents.Cur.onFailedPrecisionCheck += () =>
        {
            // The pitch is reset because a stage cue may have left the shared source at a stage
            // pitch.
            baseAudioSource.pitch = 1f;
            baseAudioSource.clip = fishingFailedAudioClip;
            baseAudioSource.Play();
        };
    }

    /// <summary>
    /// Builds stages evenly spaced steps from 1/stages up to 1 by float accumulation, and passes
    /// each step through MathUtils.GetValueFromPercentage with range 0 to 1. For example, stages 4
    /// gives steps 0.25, 0.5, 0.75 and 1.0. With stages 0 the loop does not run and the list stays
    /// empty.
    /// </summary>
    private void SetupStages(int stages)
    {
        float stageStepValue = 1f / stages;
        float step = stageStepValue;
        float pitchStep = 0f;

        // Clearing drops the pitches of the previous fish, so indexes match only the new fish's
        // stages.
        audioSourcePitches.Clear();

        for (int i = 0; i < stages; i++)
        {
            pitchStep = MathUtils.GetValueFromPercentage(step, 0, 1);
            audioSourcePitches.Add(pitchStep);
            step += stageStepValue;
        }
    }
}
