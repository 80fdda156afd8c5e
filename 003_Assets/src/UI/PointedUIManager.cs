/*
 * Broadcasts through a static event which UI object the user is pointing at or has selected. Each
 * frame it raycasts the pointer position through the assigned GraphicRaycaster. Only when that
 * finds no new hover does it check the EventSystem's current selection. Each source keeps its own
 * last reported object, so the event fires on a change rather than every frame.
 */
using System;
using System.Collections.Generic;
using GameCreator.Runtime.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace SydaNex.UI
{
    public class HoveredUIManager : MonoBehaviour
    {
        /// <summary>
        /// Gamepad and keyboard selection is reported as KeyboardMouse.
        /// </summary>
        public enum Type
        {
            Pointer,
            KeyboardMouse
        }
        
        [SerializeField] private GraphicRaycaster _raycaster; // Assign your UI raycaster (usually on a Canvas)
        [SerializeField] private EventSystem _eventSystem;    // Assign your EventSystem
        GameObject hoveredPointerElement;
        GameObject hoveredGamePadElement;

        public static event Action<GameObject, Type> EventOnGameObjectHovered;

        void Update()
        {
            // Pointer detection returns true only when the hovered object changed, so the
            // selection check still runs while the pointer rests on one element.
            if (!DetectPointerHoveredUI())
            {
                DetectGamepadKeyboardHoveredUI();
            }
        }

        private void DetectGamepadKeyboardHoveredUI()
        {
            // Reads EventSystem.current, not the serialized _eventSystem.
            GameObject selectedObject = EventSystem.current.currentSelectedGameObject;
        
            // hoveredGamePadElement is not reset when the selection becomes null, so selecting the
            // same object again after deselecting does not fire.
            if (selectedObject != null && selectedObject != hoveredGamePadElement)
            {
                hoveredGamePadElement = selectedObject;
                
                Printer.Info("Gamepad/keyboard hovered detected " + hoveredGamePadElement.name);
                EventOnGameObjectHovered?.Invoke(hoveredGamePadElement,Type.KeyboardMouse);
            }
        }

        bool DetectPointerHoveredUI()
        {
            // Create pointer event for current mouse/controller position
            if (Pointer.current == null || _raycaster == null || _eventSystem == null)
            {
                return false;
            }

            PointerEventData pointerData = new PointerEventData(_eventSystem)
            {
                position = Pointer.current.position.ReadValue()
            };

            // Perform raycast
            List<RaycastResult> results = new List<RaycastResult>();
            _raycaster.Raycast(pointerData, results);
        
            // The first raycast result is taken as the hovered object.
            GameObject hoveredObject = results.Count > 0 ? results[0].gameObject : null;
            // Clearing this over empty space lets the event fire again when the pointer re-enters
            // the same element.
            if (hoveredObject == null) hoveredPointerElement = null;
        
            if (hoveredObject != null && hoveredObject != hoveredPointerElement)
            {
                hoveredPointerElement = hoveredObject;
                
                Printer.Info("POINTER hovered element " + hoveredPointerElement?.name);
                
                EventOnGameObjectHovered?.Invoke(hoveredPointerElement,Type.Pointer);

                return true;
            }

            return false;
        }
    }
}
