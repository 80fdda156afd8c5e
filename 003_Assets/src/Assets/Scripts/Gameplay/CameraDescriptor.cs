using GameCreator.Runtime.Cameras;
using UnityEngine;

namespace SydaNex.Behavior
{
    /// <summary>
    /// The camera shots of an actor, for the dialogues that it speaks in
    /// </summary>
    public class CameraDescriptor : MonoBehaviour
    {
        [SerializeField] private ShotCamera _dialogueShot;
        [SerializeField] private ShotCamera[] _randomDialogueShots;

        public ShotCamera DialogueShot => _dialogueShot;

        public ShotCamera RandomDialogueShot()
        {
            if (_randomDialogueShots == null || _randomDialogueShots.Length == 0)
            {
                return _dialogueShot;
            }

            return _randomDialogueShots[Random.Range(0, _randomDialogueShots.Length)];
        }
    }
}
