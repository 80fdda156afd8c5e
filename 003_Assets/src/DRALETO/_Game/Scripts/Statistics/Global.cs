/*
 * Unity component whose Start and Update callbacks are both empty.
 */
using UnityEngine;

namespace SydaNex.Statistics
{
    public class Global : MonoBehaviour
    {
        void Start()
        {
           
        }

        void Update()
        {

        }
    }
}
