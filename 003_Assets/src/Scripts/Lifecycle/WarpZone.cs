/*
 * Shows a warp point into another world once the story is complete. When StoryDirector raises its
 * completion event, the zone turns on its logic object and puts the target world's name on its
 * label. It stays off if it has no target, if no WorldManager is current, or if the target is the
 * world already loaded. Warp loads the target scene behind a loading screen.
 */
using UnityEngine;
using TMPro;
using SydaNex.Managers;
using GameCreator.Runtime.Common;
using SydaNex.UI;
using TordeLix.ScriptableObjects;

namespace SydaNex.Lifecycle
{
    public class WarpZone : MonoBehaviour
    {

        public WorldDescriptor WorldDescriptor => _worldDescriptor;

        [SerializeField] private WorldDescriptor _worldDescriptor;
        //config
        public TextMeshProUGUI textComponent;
        public GameObject logic;


        void OnEnable()
        {
            StoryDirector.EventOnStoryDirectorCompleted += OnStoryDirectorCompleted;
        }
        void OnDisable()
        {

            StoryDirector.EventOnStoryDirectorCompleted -= OnStoryDirectorCompleted;
        }

        void OnStoryDirectorCompleted(StoryDirector director, WorldManager manager, bool firstTime)
        {

            Init();
        }

        void Start()
        {
        }
        void Init()
        {
            // Example: a zone aimed at the world whose WorldManager is Current stays hidden, so
            // players are not offered a warp to where they already are.
            if (_worldDescriptor == null || WorldManager.Current == null || WorldManager.Current.WorldDescriptor == null || WorldManager.Current.WorldDescriptor == _worldDescriptor)
            {
                logic.SetActive(false);
                return;
            }
            InitText();
            logic.SetActive(true);
        }


        void InitText()
        {

            if (textComponent == null)
            {
                return;

            }
            // A missing label is allowed; the logic object is still enabled afterwards.
            textComponent.text = _worldDescriptor.Name;

        }

        public void Warp()
        {
            // this will slot in the current world data

            if (_worldDescriptor == null)
            {
                Printer.Error("Warp zone " + this.name + " does not have a world descriptor, fix");
                return;
            }

            // Passes the GameManager's game descriptor together with the target world's ScenePath.
            SceneTransitionManager.LoadSceneWithLoadingScreen(Singleton<Managers.GameManager>.Instance.GameDescriptor, _worldDescriptor.ScenePath);
        }



        /// <summary>
        /// Only swaps the target and does not re-run Init, so the visibility and label change at
        /// the next completion event.
        /// </summary>
        public void Initialize(WorldDescriptor worldDescriptor)
        {
            _worldDescriptor = worldDescriptor;
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
