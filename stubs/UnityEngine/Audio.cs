// Stand-in for Unity's audio: AudioClip (blank samples with a length), AudioSource playing on the simulated clock (its clip and one-shots), AudioListener pause/volume.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField, JsonProperty("length")]
        private float _length;
        [SerializeField, JsonProperty("channels")]
        private int _channels = 1;
        [SerializeField, JsonProperty("frequency")]
        private int _frequency = 44100;
        private float[] _data;

        public float length => _length;
        public int channels => _channels;
        public int frequency => _frequency;
        public int samples => (int)(_length * _frequency);

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip._name = name;
            clip._channels = Math.Max(1, channels);
            clip._frequency = Math.Max(1, frequency);
            clip._length = (float)lengthSamples / clip._frequency;
            clip._data = new float[lengthSamples * clip._channels];
            return clip;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (_data == null)
            {
                _data = new float[samples * _channels];
            }
            Array.Copy(data, 0, _data, offsetSamples * _channels, Math.Min(data.Length, _data.Length - offsetSamples * _channels));
            return true;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        private static bool _pause;
        private static float _pausedSince;
        private static float _pausedTotal;

        public static float volume { get; set; } = 1f;

        public static bool pause
        {
            get { return _pause; }
            set
            {
                if (_pause == value)
                {
                    return;
                }
                if (value)
                {
                    _pausedSince = Time.unscaledTime;
                }
                else
                {
                    _pausedTotal += Time.unscaledTime - _pausedSince;
                }
                _pause = value;
            }
        }

        // Seconds of unscaled time spent paused so far (sources do not advance while paused).
        internal static float PausedTotal => _pausedTotal + (_pause ? Time.unscaledTime - _pausedSince : 0f);

        internal static void ResetState()
        {
            _pause = false;
            _pausedTotal = 0f;
            volume = 1f;
        }
    }

    // Plays nothing; tracks what would play and for how long.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;

        private bool _playing;
        private float _start;
        private float _pausedAtStart;
        private readonly List<(AudioClip clip, float end)> _oneShots = new List<(AudioClip, float)>();

        private float Elapsed => Time.unscaledTime - _start - (AudioListener.PausedTotal - _pausedAtStart);

        private float Now => Time.unscaledTime - AudioListener.PausedTotal;

        // The one-shot clips still playing (the host lists them with what is heard).
        public AudioClip[] HostOneShots => _oneShots.Where(s => Now < s.end).Select(s => s.clip).ToArray();

        public bool isPlaying
        {
            get
            {
                if (_playing && clip != null && (loop || Elapsed < clip.length))
                {
                    return true;
                }
                return HostOneShots.Length > 0;
            }
        }

        public float time => _playing && clip != null ? Mathf.Max(0f, loop && clip.length > 0f ? Elapsed % clip.length : Mathf.Min(Elapsed, clip.length)) : 0f;

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            _playing = true;
            _start = Time.unscaledTime + delay;
            _pausedAtStart = AudioListener.PausedTotal;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>
        /// volumeScale is ignored in this stub, whereas Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
            {
                _oneShots.RemoveAll(s => Now >= s.end);
                _oneShots.Add((clip, Now + clip.length));
            }
        }

        public void Stop()
        {
            _playing = false;
            _oneShots.Clear();
        }

        /// <summary>
        /// Pause only clears the playing flag here, so time reads 0 and isPlaying goes false for
        /// the clip, whereas Unity keeps the playback position so that UnPause resumes from it.
        /// </summary>
        public void Pause()
        {
            _playing = false;
        }
    }
}
