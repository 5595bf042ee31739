/*
 * Forwards a volume level to a named exposed parameter on the general audio mixer, either "Master"
 * or "Effects".
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioController : MonoBehaviour
{
    [SerializeField]
    private AudioMixer generalMixer;

    public void changeMasterVolume(float level)
    {
        changeVolumeLevel(level, "Master");
    }

    public void changeEffectsVolume(float level)
    {
        changeVolumeLevel(level, "Effects");
    }

    private void changeVolumeLevel(float level, string group)
    {
        // A level of exactly -30 is replaced by -80 dB, the mixer's floor, so the lowest value
        // silences the group instead of leaving it at -30 dB.
        if(level == -30)
        {
            level = -80;
        }

        generalMixer.SetFloat(group, level);
    }
}
