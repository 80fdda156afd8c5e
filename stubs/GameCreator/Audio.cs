// Stand-in for GameCreator's AudioManager: volumes per kind and the speech and sound-effect channels.
using System.Threading.Tasks;
using UnityEngine;

namespace GameCreator.Runtime.Common
{
    public class AudioVolume
    {
        public float Music { get; set; } = 1f;
        public float Speech { get; set; } = 1f;
        public float SoundEffects { get; set; } = 1f;
    }

    // A channel the dialogues play voices on; the stand-in outputs no sound, so a clip is only handed over.
    public class AudioChannel
    {
        public void Play(AudioClip clip)
        {
        }

        public Task StopAll(float transition)
        {
            return Task.CompletedTask;
        }
    }

    public class AudioManager : Singleton<AudioManager>
    {
        public AudioVolume Volume { get; } = new AudioVolume();
        public AudioChannel Speech { get; } = new AudioChannel();
        public AudioChannel SoundEffect { get; } = new AudioChannel();
    }
}
