// Stand-in for Unity's Animator: keeps the controller, parameters, speed and the last state played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public enum HumanBodyBones
    {
        Hips = 0,
        Spine = 7,
        Chest = 8,
        Neck = 9,
        Head = 10,
        LeftEye = 21,
        RightEye = 22
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly Dictionary<HumanBodyBones, Transform> _bones = new Dictionary<HumanBodyBones, Transform>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        // The state last started by Play or CrossFade.
        public string CurrentState { get; private set; }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            CurrentState = stateName;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            CurrentState = stateName;
        }

        public void SetInteger(string name, int value) => _parameters[name] = value;

        // A bone is the child transform named after it (the host lays out bones that way), or null.
        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            if (_bones.TryGetValue(humanBoneId, out Transform bone) && bone != null)
            {
                return bone;
            }
            foreach (Transform t in GetComponentsInChildren<Transform>(true))
            {
                if (t.name == humanBoneId.ToString())
                {
                    _bones[humanBoneId] = t;
                    return t;
                }
            }
            return null;
        }
    }
}
