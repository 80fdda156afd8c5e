using MercuryMessaging.Protocols;
using SydaNex.Audio;
using SydaNex.Camera;
using SydaNex.Scene;
using UnityEngine;
using UnityEngine.UI;
using SydaNex.Creatures;
using SydaNex.Events;
using GameCreator.Runtime.Common;
using System;
using Object = UnityEngine.Object;
using SydaNex.CursorManagement;
using SydaNex.Managers;
using SydaNex.QuestManagement;
using SydaNex.IngameTabletMenu;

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
