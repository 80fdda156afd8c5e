// Stand-in for Unity's Input System: input action assets with maps and actions that enable and disable, action events, devices.
//
// InputActionAsset is loaded with Resources.Load; its asset document (e.g. Resources/InputAction.json) is
//   {"$type":"InputActionAsset","m_ActionMaps":[{"m_Name":"Gameplay","m_Actions":[{"m_Name":"Move"},{"m_Name":"Pause"}]},
//                                                {"m_Name":"UI","m_Actions":[{"m_Name":"Submit"},{"m_Name":"Pause"}]}]}
// A map is enabled when any of its actions is; Enable/Disable on a map switch all its actions.
// Devices: InputSystem.devices holds what the host added with InputSystem.AddDevice<T>() (Keyboard, Gamepad, Mouse);
// Keyboard.current / Gamepad.current / Mouse.current (also Pointer.current) are null until then. The mouse moves when the
// host hovers an object (EventSystem.HostHover) and its left button goes down when the host clicks, picks or types into a control.
//
// Host-facing (not Unity API):
//   static int InputSystem.HostPress(string action, InputDevice device = null) - a person presses and releases the key of an action
//                                                     on a device (the keyboard by default): a button of the device is pressed
//                                                     during the next frame, and every enabled action named so ("Map/Action" names
//                                                     one map's) raises started, performed, canceled; its value is 1 meanwhile.
//                                                     Returns how many actions fired (0: none enabled by that name).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Started,
        Performed,
        Canceled,
    }

    public class InputActionAsset : ScriptableObject
    {
        [SerializeField] private List<InputActionMap> m_ActionMaps = new List<InputActionMap>();

        private List<InputActionMap> Maps
        {
            get
            {
                m_ActionMaps ??= new List<InputActionMap>();
                foreach (InputActionMap map in m_ActionMaps)
                {
                    map.asset = this;
                }
                return m_ActionMaps;
            }
        }

        /// <summary>
        /// Matches by name alone, ignoring case, in this stub; Unity also accepts a map's ID.
        /// </summary>
        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            InputActionMap map = Maps.Find(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (map == null && throwIfNotFound)
            {
                throw new ArgumentException($"Cannot find action map '{nameOrId}' in '{this.name}'");
            }
            return map;
        }
    }

    [Serializable]
    public class InputActionMap
    {
        [SerializeField] private string m_Name;
        [SerializeField] private List<InputAction> m_Actions = new List<InputAction>();

        public string name => m_Name;

        public InputActionAsset asset { get; internal set; }

        public IReadOnlyList<InputAction> actions
        {
            get
            {
                m_Actions ??= new List<InputAction>();
                foreach (InputAction action in m_Actions)
                {
                    action.actionMap = this;
                }
                return m_Actions;
            }
        }

        public bool enabled => actions.Any(action => action.enabled);

        public void Enable()
        {
            foreach (InputAction action in actions)
            {
                action.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputAction action in actions)
            {
                action.Disable();
            }
        }

        public override string ToString() => m_Name;
    }

    [Serializable]
    public class InputAction
    {
        [SerializeField] private string m_Name;

        private bool _enabled;
        private float _value;

        public InputAction()
        {
        }

        public InputAction(string name)
        {
            m_Name = name;
        }

        public string name => m_Name;

        public InputActionMap actionMap { get; internal set; }

        public bool enabled => _enabled;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            if (!_enabled)
            {
                _enabled = true;
                InputSystem.Enabled.Add(this);
            }
        }

        public void Disable()
        {
            if (_enabled)
            {
                _enabled = false;
                InputSystem.Enabled.Remove(this);
            }
        }

        // A press and release: started, performed, canceled (only while enabled).
        internal bool Press()
        {
            if (!_enabled)
            {
                return false;
            }
            _value = 1f;
            Raise(started, InputActionPhase.Started);
            Raise(performed, InputActionPhase.Performed);
            _value = 0f;
            Raise(canceled, InputActionPhase.Canceled);
            return true;
        }

        /// <summary>
        /// Only number types convert here: a struct such as Vector2 throws InvalidCastException,
        /// unlike Unity, which reads the action's value as that type.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            return (TValue)Convert.ChangeType(_value, typeof(TValue));
        }

        private void Raise(Action<CallbackContext> handlers, InputActionPhase phase)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Action<CallbackContext> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(new CallbackContext(this, phase));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public override string ToString() => actionMap != null ? $"{actionMap.name}/{m_Name}" : m_Name;

        public struct CallbackContext
        {
            internal CallbackContext(InputAction action, InputActionPhase phase)
            {
                this.action = action;
                this.phase = phase;
            }

            public InputAction action { get; }

            public InputActionPhase phase { get; }
        }
    }

    public class InputControl
    {
        public virtual bool IsPressed()
        {
            return false;
        }
    }

    // Pressed during one frame: the one after the host's press.
    public class ButtonControl : InputControl
    {
        private int _pressedFrame = -1;

        public bool isPressed => _pressedFrame == Time.frameCount;

        public override bool IsPressed()
        {
            return isPressed;
        }

        internal void Press()
        {
            _pressedFrame = Time.frameCount + 1;
        }
    }

    public class Vector2Control : InputControl
    {
        private Vector2 _value;

        /// <summary>
        /// Always gives (0, 0) in this stub, since nothing sets the value; Unity reads the
        /// control's current state.
        /// </summary>
        public Vector2 ReadValue()
        {
            return _value;
        }
    }

    public class InputDevice
    {
        private bool _enabled = true;

        public virtual IReadOnlyList<InputControl> allControls => Array.Empty<InputControl>();

        internal void SetEnabled(bool enabled)
        {
            _enabled = enabled;
        }

        internal virtual void MakeCurrent()
        {
        }
    }

    public class Keyboard : InputDevice
    {
        public static Keyboard current { get; private set; }

        public ButtonControl anyKey { get; } = new ButtonControl();

        /// <summary>
        /// Only anyKey is listed in this stub, unlike Unity, which lists every key; HostPress
        /// therefore presses anyKey.
        /// </summary>
        public override IReadOnlyList<InputControl> allControls => new InputControl[] { anyKey };

        internal override void MakeCurrent() => current = this;
    }

    public class Pointer : InputDevice
    {
        public static Pointer current { get; private set; }

        public Vector2Control position { get; } = new Vector2Control();

        public override IReadOnlyList<InputControl> allControls => new InputControl[] { position };

        internal override void MakeCurrent() => current = this;
    }

    // Moved during one frame: the one after the host's move.
    public class DeltaControl : ButtonControl
    {
    }

    public class Mouse : Pointer
    {
        public static new Mouse current { get; private set; }

        /// <summary>
        /// Here a button control, unlike Unity's DeltaControl, which is a Vector2Control with a
        /// value to read.
        /// </summary>
        public DeltaControl delta { get; } = new DeltaControl();

        public ButtonControl leftButton { get; } = new ButtonControl();

        internal override void MakeCurrent()
        {
            base.MakeCurrent();
            current = this;
        }
    }

    public class Gamepad : InputDevice
    {
        public static Gamepad current { get; private set; }

        public ButtonControl buttonSouth { get; } = new ButtonControl();

        public override IReadOnlyList<InputControl> allControls => new InputControl[] { buttonSouth };

        internal override void MakeCurrent() => current = this;
    }

    public static class InputSystem
    {
        private static List<InputDevice> _devices = new List<InputDevice>();
        private static List<InputAction> _enabled = new List<InputAction>();

        internal static List<InputAction> Enabled => _enabled ??= new List<InputAction>();

        private static List<InputDevice> Devices => _devices ??= new List<InputDevice>();

        public static IReadOnlyList<InputDevice> devices => Devices;

        public static TDevice AddDevice<TDevice>() where TDevice : InputDevice, new()
        {
            TDevice device = new TDevice();
            Devices.Add(device);
            device.MakeCurrent();
            return device;
        }

        public static void EnableDevice(InputDevice device)
        {
            device.SetEnabled(true);
        }

        public static void DisableDevice(InputDevice device)
        {
            device.SetEnabled(false);
        }

        public static int HostPress(string action, InputDevice device = null)
        {
            (device ?? Keyboard.current)?.allControls.OfType<ButtonControl>().FirstOrDefault()?.Press();
            int fired = 0;
            foreach (InputAction candidate in Enabled.ToArray())
            {
                bool match = string.Equals(candidate.name, action, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(candidate.ToString(), action, StringComparison.OrdinalIgnoreCase);
                if (match && candidate.Press())
                {
                    fired++;
                }
            }
            return fired;
        }
    }
}
