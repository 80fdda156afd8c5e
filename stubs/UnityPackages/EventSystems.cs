// Stand-in for Unity's UnityEngine.EventSystems: EventSystem with the current selection, the select/deselect and pointer enter/exit handlers, event data.
//
// EventSystem.current is the last enabled EventSystem; when there is none, one is made on demand (a GameObject
// "EventSystem" in the active scene), so a scene's own EventSystem replaces it once it is enabled.
// SetSelectedGameObject calls IDeselectHandler.OnDeselect on the old selection's enabled components, then
// ISelectHandler.OnSelect on the new one's. BaseEventData.selectedObject reads the event system's current selection,
// as Unity's does: the old selection while OnDeselect runs, the new one while OnSelect runs.
//
// Host-facing (not Unity API):
//   static bool EventSystem.HostHover(GameObject go) - the pointer (the mouse) moves onto go (null: onto nothing): OnPointerExit on the
//                                                      previously hovered object's handlers, OnPointerEnter on go's. False if go is inactive.
//   static GameObject EventSystem.HostHovered        - what the pointer is over (GraphicRaycaster reports it).
using System;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class BaseEventData
    {
        private readonly EventSystem _eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            _eventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            get => _eventSystem != null ? _eventSystem.currentSelectedGameObject : null;
            set => _eventSystem?.SetSelectedGameObject(value);
        }
    }

    /// <summary>
    /// Unity's PointerEventData carries many more members (button, delta, press and drag data);
    /// this stub has only position and pointerEnter.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public GameObject pointerEnter { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;
        private static GameObject _hovered;

        private GameObject _selected;
        private bool _selecting;

        public static EventSystem current
        {
            get
            {
                if (_current == null)
                {
                    foreach (EventSystem system in FindObjectsOfType<EventSystem>())
                    {
                        if (system.isActiveAndEnabled)
                        {
                            _current = system;
                        }
                    }
                }
                // Unity returns null when no EventSystem is enabled; this stub makes one instead.
                if (_current == null)
                {
                    _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                }
                return _current;
            }
            set => _current = value;
        }

        public GameObject currentSelectedGameObject => _selected;

        public bool alreadySelecting => _selecting;

        protected virtual void OnEnable()
        {
            // Unity keeps the earliest enabled EventSystem as current; here each newly enabled one
            // takes over.
            _current = this;
        }

        protected virtual void OnDisable()
        {
            if (_current == this)
            {
                _current = null;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (_selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            _selecting = true;
            try
            {
                if (selected == _selected)
                {
                    return;
                }
                BaseEventData data = new BaseEventData(this);
                Send<IDeselectHandler>(_selected, handler => handler.OnDeselect(data));
                _selected = selected;
                Send<ISelectHandler>(_selected, handler => handler.OnSelect(data));
            }
            finally
            {
                _selecting = false;
            }
        }

        public static GameObject HostHovered => _hovered;

        public static bool HostHover(GameObject go)
        {
            if (go != null && !go.activeInHierarchy)
            {
                return false;
            }
            GameObject previous = _hovered;
            if (previous == go)
            {
                return true;
            }
            EventSystem system = current;
            _hovered = go;
            InputSystem.Mouse.current?.delta.Press();
            Send<IPointerExitHandler>(previous, handler => handler.OnPointerExit(new PointerEventData(system) { pointerEnter = go }));
            Send<IPointerEnterHandler>(go, handler => handler.OnPointerEnter(new PointerEventData(system) { pointerEnter = go }));
            return true;
        }

        // Like Unity's ExecuteEvents.Execute: every enabled component of the object that handles the event; a handler that throws is logged.
        private static void Send<T>(GameObject target, Action<T> call) where T : class, IEventSystemHandler
        {
            if (target == null)
            {
                return;
            }
            foreach (Component component in target.GetComponents<Component>())
            {
                if (component is T handler && (component is not Behaviour behaviour || behaviour.isActiveAndEnabled))
                {
                    try
                    {
                        call(handler);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
