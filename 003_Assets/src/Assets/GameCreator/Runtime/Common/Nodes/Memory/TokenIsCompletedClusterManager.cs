/*
 * Serializable snapshot of a ClusterManager's Completed flag, read in the constructor. If the
 * target has no ClusterManager, the flag stays false.
 */
using System;
using UnityEngine;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    public class TokenIsCompletedClusterManager : Token
    {
        [SerializeField] private bool m_IsCompleted;
        public bool IsCompleted => this.m_IsCompleted;

        public TokenIsCompletedClusterManager(GameObject target)
        {
            if (target.TryGetComponent(out SydaNex.Managers.ClusterManager clusterManager))
            {
                this.m_IsCompleted = clusterManager.Completed;
            }
        }
    }
}
