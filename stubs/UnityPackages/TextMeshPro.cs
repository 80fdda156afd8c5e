// Stand-in for TextMeshPro (TMPro): TMP_Text/TextMeshProUGUI holding text, TMP_InputField and TMP_Dropdown with their value events.
//
// TMP_InputField.text raises onValueChanged only when the text changes; TMP_Dropdown.value clamps to the options and
// raises onValueChanged only when it changes (no options: nothing happens); ClearOptions resets the value to 0 silently.
//
// Host-facing (not Unity API; false and nothing done when the control is inactive or not interactable):
//   bool TMP_InputField.HostType(string text) - a person selects the field and types text over what it held: the text grows
//                                               character by character (onValueChanged each time), then onEndEdit.
//   bool TMP_Dropdown.HostPick(int index)     - a person opens the dropdown and picks entry index (false when out of range).
//   bool TMP_Dropdown.HostPick(string option) - the same by the entry's text.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        [SerializeField] private TMP_Text m_TextComponent;
        [SerializeField] protected string m_Text = "";
        [SerializeField] private UnityEvent<string> m_OnValueChanged = new UnityEvent<string>();
        [SerializeField] private UnityEvent<string> m_OnEndEdit = new UnityEvent<string>();

        private bool _focused;

        public TMP_Text textComponent
        {
            get => m_TextComponent;
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
        }

        public string text
        {
            get => m_Text ?? "";
            set
            {
                if (text == (value ?? ""))
                {
                    return;
                }
                m_Text = value ?? "";
                UpdateLabel();
                onValueChanged.Invoke(m_Text);
            }
        }

        public UnityEvent<string> onValueChanged
        {
            get => m_OnValueChanged ??= new UnityEvent<string>();
            set => m_OnValueChanged = value;
        }

        public UnityEvent<string> onEndEdit
        {
            get => m_OnEndEdit ??= new UnityEvent<string>();
            set => m_OnEndEdit = value;
        }

        public void ActivateInputField()
        {
            _focused = IsActive() && IsInteractable();
        }

        public bool HostType(string typed)
        {
            if (!HostPointerDown())
            {
                return false;
            }
            ActivateInputField();
            typed ??= "";
            if (typed.Length == 0)
            {
                text = "";
            }
            for (int i = 1; i <= typed.Length; i++)
            {
                text = typed.Substring(0, i);
            }
            _focused = false;
            onEndEdit.Invoke(text);
            return true;
        }

        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = text;
            }
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get => m_Text;
                set => m_Text = value;
            }
        }

        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private UnityEvent<int> m_OnValueChanged = new UnityEvent<int>();

        public List<OptionData> options
        {
            get => m_Options ??= new List<OptionData>();
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public UnityEvent<int> onValueChanged
        {
            get => m_OnValueChanged ??= new UnityEvent<int>();
            set => m_OnValueChanged = value;
        }

        public int value
        {
            get => m_Value;
            set => SetValue(value, true);
        }

        public void SetValueWithoutNotify(int input)
        {
            SetValue(input, false);
        }

        private void SetValue(int input, bool sendCallback)
        {
            if (input == m_Value || options.Count == 0)
            {
                return;
            }
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback)
            {
                onValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
            {
                m_CaptionText.text = m_Value >= 0 && m_Value < options.Count ? options[m_Value].text : "";
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public bool HostPick(int index)
        {
            if (index < 0 || index >= options.Count || !HostPointerDown())
            {
                return false;
            }
            value = index;
            return true;
        }

        public bool HostPick(string option)
        {
            return HostPick(options.FindIndex(data => data.text == option));
        }
    }
}
