/*
 * Polls the input devices every frame to decide whether the player is on a gamepad or on keyboard
 * and mouse. EventInputDeviceChange fires only on an actual change and passes the previous device
 * and then the new one.
 */
using System;
using System.Linq;
using GameCreator.Runtime.Common;
using UnityEngine.InputSystem;

namespace SydaNex.Hints
{
    /// <summary>
    /// Follows which device the player uses and tells when it changes (the hints depend on it)
    /// </summary>
    public class InputDeviceSwitcher : Singleton<InputDeviceSwitcher>
    {
        public enum InputDeviceType
        {
            KeyboardMouse,
            Gamepad
        }

        /// <summary>
        /// Starts as keyboard and mouse, so no event fires until the first gamepad input, which
        /// raises (KeyboardMouse, Gamepad).
        /// </summary>
        private InputDeviceType _current = InputDeviceType.KeyboardMouse;

        public event Action<InputDeviceType, InputDeviceType> EventInputDeviceChange;

        private void Update()
        {
            // The gamepad is checked first, so when a gamepad and a keyboard are both pressed in
            // the same frame, the gamepad wins.
            if (Gamepad.current != null && Gamepad.current.allControls.Any(control => control.IsPressed()))
            {
                Switch(InputDeviceType.Gamepad);
            }
            else if ((Keyboard.current != null && Keyboard.current.anyKey.isPressed)
                || (Mouse.current != null && (Mouse.current.leftButton.isPressed || Mouse.current.delta.IsPressed())))
            {
                Switch(InputDeviceType.KeyboardMouse);
            }
        }

        private void Switch(InputDeviceType device)
        {
            if (device == _current)
            {
                return;
            }

            InputDeviceType previous = _current;
            _current = device;
            Printer.Info(gameObject, $"Input device changed from {previous} to {device}");
            EventInputDeviceChange?.Invoke(previous, device);
        }
    }
}
