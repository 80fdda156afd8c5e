/*
 * A component whose Start and Update are both empty, so adding it to a GameObject changes nothing
 * at runtime.
 */
using MercuryMessaging.Protocols;
using SydaNex.Audio;
using SydaNex.Camera;
using SydaNex.Scene;
using UnityEngine;
using UnityEngine.UI;
using GameCreator.Runtime.Common;
using System;
using Object = UnityEngine.Object;
using SydaNex.Managers;

namespace SydaNex.UI
{
    public class IngameMenu : MonoBehaviour
    {
        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
