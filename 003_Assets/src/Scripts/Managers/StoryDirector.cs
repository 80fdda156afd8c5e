/*
 * Tracks story progress across the ClusterManager children of this object. Each check activates
 * the first uncompleted cluster, makes it current and calls its Step; every other cluster stays
 * active only if it is a zero cluster. A check runs on Start, after the SaveLoadManager finishes a
 * load, and whenever a cluster reports completion. When every cluster is complete, the check
 * raises the static completion event. The event carries this director, a WorldManager found in the
 * scene, and whether this check is the one that flipped Completed.
 */
using System;
using System.Linq;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace SydaNex.Managers
{
    public class StoryDirector : MonoBehaviour
    {
        ClusterManager[] _clusterManagers;

        public bool Completed;        
        public ClusterManager CurrentStoryCluster;


        public ClusterManager[] ClusterManagers => _clusterManagers;

        public void Awake()
        {
            bool includeInactive = true;
            // Inactive children must be included because Check itself deactivates clusters, and
            // the next Check still has to see them.
            _clusterManagers = gameObject.GetComponentsInChildren<ClusterManager>(includeInactive);
        }

        /// <summary>
        /// Static, so listeners such as warp zones can subscribe without holding a reference to a
        /// director.
        /// </summary>
        public static event Action<StoryDirector, WorldManager, bool> EventOnStoryDirectorCompleted;

        

        



        public void Start()
        {
            Check();
        }

        public void OnLoad(int slot)
        {
            Printer.Info(this.gameObject, "Load complete, I will check my cluster managers");
            Check();
        }
        private void Check()
        {
            Printer.Info(this.gameObject, "Checking for some cluster");
            bool allComplete = true;

            bool first = true;
            ClusterManager currentCluster = null;
            foreach(ClusterManager cluster in _clusterManagers)
            {
                // find out if all clusters are completed (means the whole story is completed)
                
                // find the first uncompleted cluster and set it to the current one

                if (!cluster.Completed & first)
                {

                    // Only the first uncompleted cluster in child order reaches this branch.
                    // Example: A is done and B and C are open; B becomes active and current, while
                    // A and C stay active only if they are zero clusters.
                    allComplete = false;
                    first = false;
                    cluster.gameObject.SetActive(true);
                    currentCluster = cluster;


                } else
                {
                    // change the state of all the clusters which are not first to reflect if they are defined as zero cluster or not
                    bool isZero = cluster.IsZeroCluster();
                    // if the cluster is zero cluster (something basic like intro), then set it active
                    cluster.gameObject.SetActive(isZero);
                    
                }
            }

            // With no uncompleted cluster, CurrentStoryCluster keeps its previous value and no
            // Step is called.
            if (currentCluster != null)
            {
                Printer.Info(this.gameObject, "starting cluster " + currentCluster.gameObject.name);
                CurrentStoryCluster = currentCluster;
                currentCluster.Step();
            }


            bool before = Completed;

            Completed = allComplete;

            // True only on the check where Completed goes from false to true; a later load that
            // finds everything done still raises the event, but with false.
            bool firstTime = Completed && !before;


            if (Completed)

            {
                Printer.Info(this.gameObject, "FINISHED STORY MODE, first time: " + firstTime);
               
                // Raised on every check that finds all clusters complete, not just the first one.
                EventOnStoryDirectorCompleted?.Invoke(this, GameObject.FindAnyObjectByType<WorldManager>(), firstTime);
            }
            
       
        }



        #region SUBSRIPTIONS

        void OnEnable()
        {

            // Awake runs before OnEnable, so _clusterManagers is already filled when Subscribe
            // walks it.
            Subscribe();
        }

        void OnDisable()
        {
            Unsubscribe();
        }

        void Subscribe()
        {

            Singleton<SaveLoadManager>.Instance.EventAfterLoad += OnLoad;
            _clusterManagers.ToList().ForEach(cl => cl.EventOnClusterManagerCompleted += OnClusterManagerComplete);

        }

        void Unsubscribe()
        {
            // Unsubscribing is skipped entirely when the SaveLoadManager singleton reports null,
            // and that includes the cluster handlers.
            if (Singleton<SaveLoadManager>.Instance == null)
                return;
            Singleton<SaveLoadManager>.Instance.EventAfterLoad -= OnLoad;
            _clusterManagers.ToList().ForEach(cl => cl.EventOnClusterManagerCompleted -= OnClusterManagerComplete);
        }


        #endregion
        #region COMPLETION MANAGMENT

        public void OnClusterManagerComplete(ClusterManager clusterManager)
        {

            // Any single cluster completing triggers a full re-scan of all clusters rather than a
            // step to the next one.
            Check();
        }


        #endregion
    }
}
