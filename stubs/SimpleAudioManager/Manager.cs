// Stand-in for the music package (SimpleAudioManager): keeps the song and intensity last asked for.
using UnityEngine;

namespace SimpleAudioManager
{
    public class Manager : MonoBehaviour
    {
        public class PlaySongOptions
        {
            public int song;
            public float intensity;
            public float blendInTime;
            public float blendOutTime;
        }

        public int currentSong = -1;
        public float currentIntensity;

        public void PlaySong(PlaySongOptions options)
        {
            currentSong = options.song;
            currentIntensity = options.intensity;
        }
    }
}
