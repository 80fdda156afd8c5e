/*
 * Unity component in the statistics namespace with empty Start and Update callbacks.
 */
using UnityEngine;

namespace SydaNex.Statistics
{
    public class Local : MonoBehaviour
    {
        void Start()
        {
        
        }

        void Update()
        {

        }
    }
}
