using GameCreator.Runtime.VisualScripting;
using SydaNex.Managers;
using UnityEngine;

namespace SydaNex.Lifecycle
{
    public class WarpZones : MonoBehaviour
    {
        //config
        public Trigger trigger;


        void OnEnable()
        {
            StoryDirector.EventOnStoryDirectorCompleted += OnStoryDirectorCompleted;
        }

        void OnStoryDirectorCompleted(StoryDirector director, WorldManager manager, bool firstTime)
        {
            // Runs on every completion report, including the ones raised after a load, not only
            // the first. Passing null gives the trigger no target object.
            trigger.Invoke(null);

        }

        void OnDisable()
        {

            StoryDirector.EventOnStoryDirectorCompleted -= OnStoryDirectorCompleted;
        }
        // Start is called once before the first execution of Update after the MonoBehaviour is created
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
