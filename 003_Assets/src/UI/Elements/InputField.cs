/*
 * Wraps the TMP_InputField on the same GameObject and reports through EventOnValidation whether
 * its text passes a check supplied by the caller. Awake caches the field. OnEnable focuses it and
 * hooks both value changes and end of editing to the same validator. OnDisable strips every
 * listener from those two events, and Initialize supplies the check and the starting text.
 */
using System;
using GameCreator.Runtime.Common;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(TMP_InputField))]
    public class InputField : MonoBehaviour
    {
        private TMP_InputField _textInputField;
        
        private Func<string, bool> _validationLogic;
        
        public Action<bool> EventOnValidation;

        
        /// <summary>
        /// The text is written only if Awake has already cached the field; if called earlier, the
        /// check is still stored but playerName is dropped.
        /// </summary>
        public void Initialize(Func<string, bool> validationLogic, string playerName = "")
        {
            _validationLogic = validationLogic;

            if (_textInputField != null)
            {
                _textInputField.text = playerName;
            }
        }

        private void Awake()
        {
            _textInputField = GetComponent<TMP_InputField>();
        }

        private void Subscribe()
        {
            _textInputField.onValueChanged.AddListener(OnValidation);
            _textInputField.onEndEdit.AddListener(OnValidation);
        }
        
        private void OnValidation(string newName)
        {
            // With no validator set, every input reports false.
            var valid = _validationLogic != null && _validationLogic.Invoke(newName);
            EventOnValidation?.Invoke(valid);
        }

        private void Unsubscribe()
        {
            // This clears all listeners on these events, not only the two added in Subscribe.
            _textInputField.onValueChanged.RemoveAllListeners();
            _textInputField.onEndEdit.RemoveAllListeners();
        }

        private void OnEnable()
        {
            _textInputField.Select();
            _textInputField.ActivateInputField();
            
            Subscribe();
        }

        private void OnDisable()
        {
            Unsubscribe();
        }
        
        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
