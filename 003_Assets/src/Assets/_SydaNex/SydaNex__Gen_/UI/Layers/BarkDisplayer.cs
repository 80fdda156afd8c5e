/*
 * Shows the barks raised by Emotion as lines joined with newlines in the attached TextMeshProUGUI.
 * It subscribes while enabled; each bark adds its eta to one shared countdown, a finished event
 * removes just that line, and the whole set is cleared once the countdown runs out.
 */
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

        private void OnBarkFinished(string bark) {
            if (Remove(bark)) {
                Refresh();
            }
        }

        private bool Remove(string bark) {
            return strings.Remove(bark);
        }

        private void Update() {
            // On every frame where the countdown is at or below zero, the set is wiped and
            // redrawn. A new eta is added onto any negative remainder, so -0.01 plus 2 gives 1.99.
            if (timer > 0) { 
                timer -= Time.deltaTime;
            } else {
                strings.Clear();
                Refresh();
            }
        }

        private void OnBark(string bark, float eta) {
            // Being a set, a repeated bark text shows once but still adds its eta.
            strings.Add(bark);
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
