/*
 * Exposes two inspector-assigned scene objects, the player spawn and the sidekick spawn, as
 * read-only properties; its Start and Update are empty.
 */
using UnityEngine;
using TordeLix.ScriptableObjects;

namespace SydaNex.Managers
{
    public class SpawnManager : MonoBehaviour
    {
        [SerializeField] GameObject _playerSpawn;
        [SerializeField] GameObject _sidekickSpawn;

        public GameObject PlayerSpawn
        {
            get { return _playerSpawn; }
        }

        public GameObject SidekickSpawn
        {
            get { return _sidekickSpawn; }
        }

        void Start()
        {
        }


        void Update()
        {
        }
    }
}
