// Stand-in for GameCreator's AudioManager: volumes per kind and channels that play clips until their length passes or StopAll.
using System.Collections.Generic;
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

    public class AudioChannel
    {
        private readonly List<(AudioClip clip, float end)> _playing = new List<(AudioClip, float)>();

        public string Name { get; }

        internal AudioChannel(string name)
        {
            Name = name;
        }

        // The clips still playing (by their length in game time).
        public IReadOnlyList<AudioClip> Playing
        {
            get
            {
                _playing.RemoveAll(p => p.end <= Time.time);
                return _playing.ConvertAll(p => p.clip);
            }
        }

        public void Play(AudioClip clip)
        {
            if (clip != null)
            {
                _playing.Add((clip, Time.time + clip.length));
            }
        }

        public Task StopAll(float transition)
        {
            _playing.Clear();
            return Task.CompletedTask;
        }
    }

    public class AudioManager : Singleton<AudioManager>
    {
        public AudioVolume Volume { get; } = new AudioVolume();
        public AudioChannel Speech { get; } = new AudioChannel("Speech");
        public AudioChannel SoundEffect { get; } = new AudioChannel("SoundEffect");
    }
}
