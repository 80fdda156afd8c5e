// Stand-in for Febucci Text Animator's typewriter: TextAnimator holding the full text of its TMP text, TypewriterCore raising onTypewriterStart when it starts showing it, TypewriterByCharacter.ShowText.
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Febucci.UI.Core
{
    /// <summary>The text animator on a TextMeshPro text; textFull is the whole text, tags included.</summary>
    public class TAnimCore : MonoBehaviour
    {
        public string textFull
        {
            get
            {
                var text = GetComponent<TMP_Text>();
                return text != null ? text.text : "";
            }
            set
            {
                var text = GetComponent<TMP_Text>();
                if (text != null)
                {
                    text.text = value;
                }
            }
        }
    }

    /// <summary>
    /// Shows its text animator's text: when it is enabled (the text already there) and on ShowText. onTypewriterStart
    /// is raised when it starts, one frame after enabling so that the object's other components have enabled too.
    /// </summary>
    [RequireComponent(typeof(TAnimCore))]
    public class TypewriterCore : MonoBehaviour
    {
        public UnityEvent onTypewriterStart = new UnityEvent();

        public TAnimCore TextAnimator => GetComponent<TAnimCore>();

        private void OnEnable()
        {
            if (!string.IsNullOrEmpty(TextAnimator?.textFull))
            {
                StartCoroutine(StartOnNextFrame());
            }
        }

        private IEnumerator StartOnNextFrame()
        {
            yield return null;
            onTypewriterStart.Invoke();
        }

        public void ShowText(string text)
        {
            TextAnimator.textFull = text;
            onTypewriterStart.Invoke();
        }
    }
}

namespace Febucci.UI
{
    public class TypewriterByCharacter : Core.TypewriterCore
    {
    }
}
