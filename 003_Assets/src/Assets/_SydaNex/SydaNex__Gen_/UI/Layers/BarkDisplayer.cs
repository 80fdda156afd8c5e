using System.Collections.Generic;
using SydaNex.Behavior;
using TMPro;
using UnityEngine;

namespace SydaNex.UI
{

    [RequireComponent(typeof(TextMeshProUGUI))]
    public class BarkDisplayer : MonoBehaviour
    {
        private TextMeshProUGUI _text;
        private float timer = 0;
        private HashSet<string> strings = new HashSet<string>();

        void Start() {
            _text = GetComponent<TextMeshProUGUI>();
        }
        private void OnEnable() {
            Emotion.EventOnBark += OnBark;
            Emotion.EventOnBarkFinished += OnBarkFinished;
        }

        private void OnBarkFinished(string obj) {
            if (Remove(obj)) {
                Refresh();
            }
        }

        private bool Remove(string obj) {
            return strings.Remove(obj);
        }

        private void Update() {
            if (timer > 0) { 
                timer -= Time.deltaTime;
            } else {
                strings.Clear();
                Refresh();
            }
        }

        private void OnBark(string obj, float eta) {
            strings.Add(obj);
            timer += eta;
            Refresh();
        }

        private void Refresh() {
            _text.text = string.Join("\n", strings);
        }

        private void OnDisable() {
            Emotion.EventOnBark -= OnBark;
            Emotion.EventOnBarkFinished -= OnBarkFinished;
        }
    }
}
