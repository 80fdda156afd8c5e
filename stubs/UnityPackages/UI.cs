// Stand-in for Unity's UnityEngine.UI (uGUI): Selectable, Button, Toggle, Navigation, Graphic/Image, ScrollRect and the plain layout and canvas components.
//
// Host-facing (not Unity API; the example player's input goes through these):
//   bool Button.HostClick()  - a person's click: only when the button is active in hierarchy and interactable; selects it
//                              (as the pointer going down does, unless its navigation mode is None; the mouse's left button
//                              goes down), then raises onClick.
//   bool Toggle.HostClick()  - the same for a toggle: flips isOn (onValueChanged is raised by the change).
//   Both return false (and do nothing) when the control cannot be clicked.
// There is no rendering; the only layout is the vertical layout group's and the scroll rect's vertical scrolling (the canvas
// scaler is a plain component).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public class Image : Graphic
    {
    }

    public struct Navigation
    {
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4,
        }

        [SerializeField] private Mode m_Mode;
        [SerializeField] private Selectable m_SelectOnUp;
        [SerializeField] private Selectable m_SelectOnDown;

        public Mode mode
        {
            get => m_Mode;
            set => m_Mode = value;
        }

        public Selectable selectOnUp
        {
            get => m_SelectOnUp;
            set => m_SelectOnUp = value;
        }

        public Selectable selectOnDown
        {
            get => m_SelectOnDown;
            set => m_SelectOnDown = value;
        }

        public static Navigation defaultNavigation => new Navigation { m_Mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private bool m_Interactable = true;

        public Navigation navigation
        {
            get => m_Navigation;
            set => m_Navigation = value;
        }

        /// <summary>
        /// Turning this off leaves the control selected in this stub; Unity clears the event
        /// system's selection when it holds this control.
        /// </summary>
        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        /// <summary>
        /// Only the control's own flag counts in this stub; Unity also requires every enclosing
        /// CanvasGroup to allow interaction.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        public virtual void Select()
        {
            EventSystem current = EventSystem.current;
            if (current == null || current.alreadySelecting)
            {
                return;
            }
            current.SetSelectedGameObject(gameObject);
        }

        // What the pointer going down on a control does before the click: it becomes the selection.
        protected bool HostPointerDown()
        {
            if (!IsActive() || !IsInteractable())
            {
                return false;
            }
            InputSystem.Mouse.current?.leftButton.Press();
            if (m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        [SerializeField] private UnityEvent m_OnClick = new UnityEvent();

        public UnityEvent onClick
        {
            get => m_OnClick ??= new UnityEvent();
            set => m_OnClick = value;
        }

        public bool HostClick()
        {
            if (!HostPointerDown())
            {
                return false;
            }
            onClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        [SerializeField] private bool m_IsOn;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (sendCallback)
            {
                (onValueChanged ??= new UnityEvent<bool>()).Invoke(m_IsOn);
            }
        }

        public bool HostClick()
        {
            if (!HostPointerDown())
            {
                return false;
            }
            isOn = !isOn;
            return true;
        }
    }

    // Scrolls its content (a child of the viewport) at the end of each frame, after the layout: at 1 the content's top is at the
    // viewport's top, at 0 its bottom at the viewport's bottom.
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private float m_VerticalNormalizedPosition = 1f;

        public RectTransform content => m_Content;

        public RectTransform viewport
        {
            get => m_Viewport;
            set => m_Viewport = value;
        }

        // 1 is the top of the content, 0 the bottom.
        public float verticalNormalizedPosition
        {
            get => m_VerticalNormalizedPosition;
            set => m_VerticalNormalizedPosition = Mathf.Clamp01(value);
        }

        private void LateUpdate()
        {
            float scrollable = Mathf.Max(0f, m_Content.rect.height - m_Viewport.rect.height);
            float top = m_Viewport.rect.yMax + (1f - m_VerticalNormalizedPosition) * scrollable;
            m_Content.localPosition = new Vector3(m_Content.localPosition.x, top - m_Content.rect.yMax, m_Content.localPosition.z);
        }
    }

    // Lays its active children out from its top at the end of each frame: the top padding, then each child's height with the
    // spacing between them; its own height fits them (as the list's content size fitter does).
    [RequireComponent(typeof(RectTransform))]
    public class VerticalLayoutGroup : UIBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();
        [SerializeField] private float m_Spacing;

        private void LateUpdate()
        {
            RectTransform[] children = transform.Cast<Transform>().OfType<RectTransform>().Where(child => child.gameObject.activeSelf).ToArray();
            RectTransform rect = (RectTransform)transform;
            float height = m_Padding.top + children.Sum(child => child.rect.height) + m_Spacing * Mathf.Max(0, children.Length - 1) + m_Padding.bottom;
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
            float top = rect.rect.yMax - m_Padding.top;
            foreach (RectTransform child in children)
            {
                child.localPosition = new Vector3(child.localPosition.x, top - child.rect.yMax, child.localPosition.z);
                top -= child.rect.height + m_Spacing;
            }
        }
    }

    /// <summary>
    /// Positions read right after a call are those of the last frame's layout, unlike Unity, which
    /// recomputes them during the call.
    /// </summary>
    public static class LayoutRebuilder
    {
        // Nothing to rebuild now: layout groups lay out at the end of each frame.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    public class CanvasScaler : UIBehaviour
    {
    }

    // Finds what the pointer is over. The stand-in has no geometry: the pointer is over the object the host hovers
    // (EventSystem.HostHover), when that object is active and under this raycaster's canvas.
    public class GraphicRaycaster : UIBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            GameObject hovered = EventSystem.HostHovered;
            if (hovered != null && hovered.activeInHierarchy && hovered.transform.IsChildOf(transform))
            {
                resultAppendList.Add(new RaycastResult { gameObject = hovered });
            }
        }
    }
}
