/*
 * Saves and restores the Completed flag of a ClusterManager on a GameObject. GetToken takes a
 * snapshot through TokenIsCompletedClusterManager, and OnRemember writes that flag back. Nothing
 * is written for another token type or when the component is missing.
 */
using System;
using UnityEngine;
using GameCreator.Runtime.Common;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    [Image(typeof(IconCubeSolid), ColorTheme.Type.Blue)]
    [Title("Is cluster completed")]
    [Category("Cluster manager/Is Completed")]
    [Description("Remembers if the object is active or not")]
    public class MemoryIsCompletedClusterManager : Memory
    {
        public override string Title => $"Is cluster completed";

        public override Token GetToken(GameObject target) => new TokenIsCompletedClusterManager(target);

        public override void OnRemember(GameObject target, Token token)
        {
            if (token is TokenIsCompletedClusterManager tokenObject)
            {
                // Target without a ClusterManager: the stored flag is ignored.
                if (target.GetComponent<SydaNex.Managers.ClusterManager>() is SydaNex.Managers.ClusterManager clusterManager)
                {
                    clusterManager.Completed = tokenObject.IsCompleted;
                }
            }
        }
    }
}
