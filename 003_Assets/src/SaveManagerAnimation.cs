/*
 * Shows the save icon whenever the save-load singleton announces an upcoming save, subscribing
 * only while enabled.
 */
using UnityEngine;
using GameCreator.Runtime.Common;

namespace SydaNex.Managers
{
    public class SaveManagerAnimation : MonoBehaviour
    {

        [SerializeField] GameObject _saveIcon;

        void Awake()
        {
        }

        void Start()
        {
        }

        void OnEnable()
        {
            Singleton<SaveLoadManager>.Instance.EventBeforeSave += BeforeSave;
        }

        void OnDisable()
        {
            if (Singleton<SaveLoadManager>.Instance != null)
            {
                Singleton<SaveLoadManager>.Instance.EventBeforeSave -= BeforeSave;
            }
        }


        /// <summary>
        /// Only activates the icon. The slot number is ignored, and nothing here deactivates the
        /// icon again.
        /// </summary>
        private void BeforeSave(int slot)
        {
            // do the animation
            _saveIcon.SetActive(true);
        }



        void Update()
        {

        }
    }
}
