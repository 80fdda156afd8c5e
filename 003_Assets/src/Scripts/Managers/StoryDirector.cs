using System;
using System.Linq;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace SydaNex.Managers
{
    public class StoryDirector : MonoBehaviour
    {
        ClusterManager[] _clusterMangers;

        public bool Completed;        
        public ClusterManager CurrentStoryCluster;


        public ClusterManager[] ClusterManagers => _clusterMangers;

        public void Awake()
        {
            bool includeInactive = true;
            _clusterMangers = gameObject.GetComponentsInChildren<ClusterManager>(includeInactive);
        }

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
            ClusterManager currentCluter = null;
            foreach(ClusterManager FirstUncompletedCluster in _clusterMangers)
            {
                // find out if all clusters are completed (means the whole story is completed)
                
                // find the first uncompleted cluster and set it to the current one

                if (!FirstUncompletedCluster.Completed & first)
                {

                    allComplete = false;
                    first = false;
                    FirstUncompletedCluster.gameObject.SetActive(true);
                    currentCluter = FirstUncompletedCluster;


                } else
                {
                    // change the state of all the clusters which are not first to reflect if they are defined as zero cluster or not
                    bool isZero = FirstUncompletedCluster.IsZeroCluster();
                    // if the cluster is zero cluster (something basic like intro), then set it active
                    FirstUncompletedCluster.gameObject.SetActive(isZero);
                    
                }
            }

            if (currentCluter != null)
            {
                Printer.Info(this.gameObject, "starting cluster " + currentCluter.gameObject.name);
                CurrentStoryCluster = currentCluter;
                currentCluter.Step();
            }


            bool before = Completed;

            Completed = allComplete;

            bool firstTIme = Completed && !before;


            if (Completed)

            {
                Printer.Info(this.gameObject, "FINISHED STORY MODE, first time: " + firstTIme);
               
                EventOnStoryDirectorCompleted?.Invoke(this, GameObject.FindAnyObjectByType<WorldManager>(), firstTIme);
            }
            
       
        }



        #region SUBSRIPTIONS

        void OnEnable()
        {

            Subscribe();
        }

        void OnDisable()
        {
            Unsubscribe();
        }

        void Subscribe()
        {

            Singleton<SaveLoadManager>.Instance.EventAfterLoad += OnLoad;
            _clusterMangers.ToList().ForEach(cl => cl.EventOnClusterManagerCompleted += OnClusterManagerComplete);

        }

        void Unsubscribe()
        {
            if (Singleton<SaveLoadManager>.Instance == null)
                return;
            Singleton<SaveLoadManager>.Instance.EventAfterLoad -= OnLoad;
            _clusterMangers.ToList().ForEach(cl => cl.EventOnClusterManagerCompleted -= OnClusterManagerComplete);
        }


        #endregion
        #region COMPLETION MANAGMENT

        public void OnClusterManagerComplete(ClusterManager clusterManager)
        {

            Check();
        }


        #endregion
    }
}
