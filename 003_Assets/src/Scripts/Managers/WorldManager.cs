using TordeLix.ScriptableObjects;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SydaNex.Managers
{
    public class WorldManager : MonoBehaviour
    {
        // this class will manage the world sate, which episode is active, etc.

        //config
        [SerializeField] private WorldDescriptor _worldDescriptor;


        public WorldDescriptor WorldDescriptor => _worldDescriptor;

        /// <summary>
        /// Points at the most recent WorldManager to run Awake and is never cleared here. Unity's
        /// == reports a destroyed instance as null.
        /// </summary>
        public static WorldManager Current;





        // init functions for state setting

        public void Initialize(WorldDescriptor worldDescriptor)
        {
            // Overrides the serialized descriptor.
            _worldDescriptor = worldDescriptor;
        }


        public void Awake()
        {
            Current = this;
        }
    }
}
