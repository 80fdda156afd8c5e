using MercuryMessaging.Protocols;
using SydaNex.Audio;
using SydaNex.Managers;
using SydaNex.Settings;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Object = UnityEngine.Object;
using UnityEngine.Localization;

namespace SydaNex.UI
{
    /// <summary>
    /// Shows its tooltip only while it is the EventSystem selection, and plays a click sound and
    /// optional narration.
    /// </summary>
    [RequireComponent(typeof(Selectable))]
    public class MenuButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private TextMeshProUGUI _title;
        [SerializeField] private TextMeshProUGUI _tooltip;

        [SerializeField] private bool _enableTooltipOnFocus = true;
        [SerializeField] private bool _hideTooltipOnClick = true;

        private Button buttonMaybe;
        
        private LocalizedString _narration;

        private void Awake()
        {
            // Tooltips start hidden; OnSelect is the only place that shows them.
            if (_tooltip != null) _tooltip.gameObject.SetActive(false);
            
            // Check if there is a Button component
            // (this is optional to be flexible - it may not exist behind sliders for instance)
            buttonMaybe = GetComponent<Button>();
            // Button is optional, so the click handler is only attached when one exists.
            if (buttonMaybe != null)
            {
                // Our button goes to hideTooltip
                buttonMaybe.onClick.AddListener(() =>
                {
                    // The click sound is tied to this flag: with _hideTooltipOnClick off, clicks
                    // neither hide the tooltip nor play a sound.
                    if (_hideTooltipOnClick)
                    {
                        if (_tooltip != null) _tooltip.gameObject.SetActive(false);
                        
                        // Both GameDescriptor and its AudioDescriptor must exist, otherwise the
                        // click stays silent.
                        if (GameManager.Instance.GameDescriptor?.AudioDescriptor != null)
                        {
                            AudioManagerDRALETO.Instance.PlayFx(GameManager.Instance.GameDescriptor.AudioDescriptor.FXMenuClick);
                        }
                    }
                });
            }
        }


        public void Initialize(string title, string tooltip, LocalizedString narration = null)
        {
            if (_title != null)
            {
                _title.text = title;
            }

            if (_tooltip != null)
            {
                _tooltip.text = tooltip;
            }

            _narration = narration;
        }
        

        #region GAMECREATOR INPUT EVENT LISTENERS
        
        void OnEnable()
        {
        }
        
        private void Update()
        {
        }
        #endregion
        
        #region UNITY_EVENT_SYSTEM_HANDLERS

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Pointer hover moves the EventSystem selection here, so mouse, keyboard and gamepad
            // all show the tooltip through OnSelect.
            ForceSelect();
        }
        
        public void OnPointerExit(PointerEventData eventData)
        {
            // NOTE: We only disable the tooltip here if we are explicitly the one
            // that is still the selected item
            if (eventData?.selectedObject == gameObject)
            {
                if (_tooltip != null) _tooltip.gameObject.SetActive(false);
            }
        }

        public void OnSelect(BaseEventData eventData)
        {
            // If our button is selected, show the tooltip (all others are disabled
            // by definition through the unique selection)
            if (eventData?.selectedObject == gameObject)
            {
                if (_tooltip != null) _tooltip.gameObject.SetActive(_enableTooltipOnFocus);
            
                if (_narration != null)
                {
                    // Narration is requested by table entry key, not by the resolved localized
                    // text.
                    AudioManagerDRALETO.Instance.PlayNarration(_narration.TableEntryReference.Key, 0, 0f);
                }
            }
        }

        public void ForceSelect()
        {
            // Activates the object before selecting it, so a hidden button can be focused from
            // code.
            gameObject.SetActive(true);
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
        
        public void OnDeselect(BaseEventData eventData)
        {
            // NOTE: We only disable the tooltip here if we are explicitly the one
            // that is still the selected item
            if (eventData?.selectedObject == gameObject)
            {
                if (_tooltip != null) _tooltip.gameObject.SetActive(false);
            }
        }
        
        #endregion
    }
}
