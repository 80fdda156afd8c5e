/*
 * Holds the list of currently published hints without duplicates. Hints can be removed on a timer:
 * Publish with a non-negative duration, or Unpublish with a positive delay, starts a coroutine
 * that later removes the hint.
 */
using System.Collections;
using System.Collections.Generic;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace SydaNex.Hints
{
    /// <summary>
    /// Keeps the hints that are published at the moment
    /// </summary>
    public class HintPump : Singleton<HintPump>
    {
        private readonly List<HintHolder> _hints = new List<HintHolder>();

        /// <param name="duration">seconds the hint stays published, -1 until it is unpublished</param>
        public void Publish(HintHolder hint, float duration)
        {
            if (hint == null)
            {
                return;
            }

            // Publishing a hint that is already published does not add it again, but it can still
            // start another timer.
            if (!_hints.Contains(hint))
            {
                _hints.Add(hint);
                Printer.Info(gameObject, $"Hint published: {hint}");
            }

            // Any negative duration keeps the hint until it is unpublished. A duration of 0 still
            // goes through the coroutine rather than removing the hint at once.
            if (duration >= 0f)
            {
                StartCoroutine(UnpublishAfter(hint, duration));
            }
        }

        /// <param name="delay">seconds before the hint goes, 0 at once</param>
        public void Unpublish(HintHolder hint, float delay)
        {
            if (hint == null)
            {
                return;
            }

            // A delay of zero or below removes the hint immediately.
            if (delay > 0f)
            {
                StartCoroutine(UnpublishAfter(hint, delay));
                return;
            }

            if (_hints.Remove(hint))
            {
                Printer.Info(gameObject, $"Hint unpublished: {hint}");
            }
        }

        private IEnumerator UnpublishAfter(HintHolder hint, float seconds)
        {
            // Realtime waiting keeps running while time is scaled, for example when paused.
            // Earlier timers are not cancelled, so the first timer to end removes the hint.
            yield return new WaitForSecondsRealtime(seconds);
            Unpublish(hint, 0f);
        }
    }
}
