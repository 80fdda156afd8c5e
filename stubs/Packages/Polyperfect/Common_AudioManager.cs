// Stand-in for Polyperfect's Common_AudioManager: the one audio manager of the animal packs, its sound volume applied to its audio sources.
using UnityEngine;

namespace Polyperfect.Common
{
    public class Common_AudioManager : MonoBehaviour
    {
        public static Common_AudioManager Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void UpdateSoundVolume(float volume)
        {
            foreach (var source in GetComponentsInChildren<AudioSource>(true))
            {
                source.volume = volume;
            }
        }
    }
}
