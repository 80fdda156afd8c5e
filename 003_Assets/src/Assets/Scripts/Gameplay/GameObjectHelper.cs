/*
 * Finds a transform by a case-insensitive partial name beneath a named root GameObject.
 */
using System;
using UnityEngine;

namespace SydaNex.AR.Util
{
    public static class GameObjectHelper
    {
        /*
        * Used for finding head model hierarchy
        */
        public static Transform FindDescendant(string ancestor, string descendantContains)
        {
            // Find the ancestor GameObject by name
            GameObject ancestorObject = GameObject.Find(ancestor);
            // GameObject.Find only returns active objects, so an inactive ancestor also ends here
            // with null.
            if (ancestorObject == null)
            {
                Debug.LogWarning("Ancestor GameObject '" + ancestor + "' not found.");
                return null;
            }

            return FindInChildren(ancestorObject.transform, descendantContains);
        }
        
        /// <summary>
        /// Depth-first pre-order search that returns the first match, so "head" matches "Head_Mesh"
        /// before any deeper node. The parent itself is never tested.
        /// </summary>
        private static Transform FindInChildren(Transform parent, string descendantContains)
        {
            foreach (Transform child in parent)
            {
                if (child.name.ToLower().Contains(descendantContains.ToLower()))
                {
                    return child;
                }
                else
                {
                    Transform found = FindInChildren(child, descendantContains);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }
}
