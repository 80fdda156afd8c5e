/*
 * Controls whether a CompassProPOI on the same object is shown, gated by an availability flag.
 * Awake gives the POI a random id, hides it, marks it as one that cannot be visited, copies the
 * non-visited icon into the visited icon, and re-applies the availability set in the inspector.
 * Making the POI available raises a static event so that listeners can react. EnablePOI then plays
 * a reveal sound and shows the POI.
 */
using System;
using CompassNavigatorPro;
using SydaNex.Audio;
using SydaNex.Managers;
using UnityEngine;

namespace SydaNex.POI
{
    [RequireComponent(typeof(CompassProPOI))]
    public class POIManager : MonoBehaviour
    {
        public enum POIType
        {
            QUEST,
            TASK,
            FUN_FACT,
            UNKNOWN,
        }

        [SerializeField] private POIType _type = POIType.UNKNOWN;
        private CompassProPOI _compassProPOI;
        
        /// <summary>
        /// Serialized so the starting availability can be set in the inspector; Awake re-applies
        /// it, which raises EventOnPOIAvailable when the value is true.
        /// </summary>
        [SerializeField] private bool _poiAvailable;
        private bool _poiEnabled;

        public static event Action<POIManager> EventOnPOIAvailable;
        public POIType Type => _type;
        public bool PoiAvailable => _poiAvailable;
        public bool PoiEnabled => _poiEnabled;
        public bool IsCompassProNull => _compassProPOI == null;

        private void Awake()
        {
            _compassProPOI = GetComponent<CompassProPOI>();
            _compassProPOI.id = _compassProPOI.id = UnityEngine.Random.Range(0, int.MaxValue);
            SetEnabledPOI(false);
            _compassProPOI.canBeVisited = false;
            _compassProPOI.iconVisited = _compassProPOI.iconNonVisited;
            SetPOIAvailability(_poiAvailable);
        }

        public void SetPOIAvailability(bool availability)
        {
            _poiAvailable = availability;
            if(_poiAvailable) 
                EventOnPOIAvailable?.Invoke(this);
        }

        /// <summary>
        /// After this, EnablePOI does nothing until SetPOIAvailability(true) is called again; the
        /// compass component itself is not disabled here.
        /// </summary>
        private void OnDisable()
        {
            SetPOIAvailability(false);
        }

        public void EnablePOI()
        {
            if (!PoiAvailable) return;
            AudioManagerDRALETO.Instance.PlayFx(GameManager.Instance.GameDescriptor.AudioDescriptor.FXPOIReveal);
            SetEnabledPOI(true);
        }

        public void DisablePOI()
        {
            SetEnabledPOI(false);
        }
        
        void Start() {
        }

        public void SetEnabledPOI(bool wantToenable)
        {
            // Enabling is refused while the POI is unavailable, but disabling always goes through.
            if (PoiAvailable == false & wantToenable)
            {
                return;
            }
            
            _poiEnabled=wantToenable;
            _compassProPOI.enabled = wantToenable;
        }

        public void Initialize(POIType type)
        {
            _type = type;
        }
    }
}
