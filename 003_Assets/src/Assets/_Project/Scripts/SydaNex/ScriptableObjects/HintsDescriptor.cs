/*
 * Holds two serialized lists of hint entries, one for gameplay input and one for UI input. It
 * answers lookups by input action type and hint constant. On the first lookup, Init copies both
 * arrays into dictionaries keyed by each entry's HintConstant. GetGenericGameplayHints skips the
 * dictionaries and filters the serialized gameplay array directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SydaNex.Hints;
using UnityEngine;

namespace TordeLix.ScriptableObjects
{
    [Serializable]
    public class HintsDescriptor : ScriptableObject
    {
        public HintHolder[] GameplayHints;
        public HintHolder[] UIHints;
        public int Lol = 2;
        
        /// <summary>
        /// These dictionaries stay null until the first Get call. Both are built together in Init.
        /// </summary>
        private Dictionary<HintConstant, HintHolder> _gameplayHints;
        private Dictionary<HintConstant, HintHolder> _uiHints;

        /// <summary>
        /// When two entries share a HintConstant, the indexer overwrites the earlier one, so the
        /// last entry in the array wins.
        /// </summary>
        private void Init()
        {
            Printer.Info("Init hints");
            _gameplayHints = new Dictionary<HintConstant, HintHolder>();
            _uiHints = new Dictionary<HintConstant, HintHolder>();
            GameplayHints.ToList().ForEach((h) => { _gameplayHints[h.HintConstant] = h; });
            UIHints.ToList().ForEach((h) => { _uiHints[h.HintConstant] = h; });
        }

        /// <summary>
        /// Keeps every gameplay entry whose constant is in the fixed set below, including
        /// duplicates, and then reverses the result. For an array of [MOVE, other, JUMP], the
        /// result is [JUMP, MOVE].
        /// </summary>
        public List<HintHolder> GetGenericGameplayHints()
        {
            List<HintConstant> generic = new()
            {
                HintConstant.MOVE, HintConstant.ROTATE, HintConstant.ZOOM, HintConstant.JUMP, HintConstant.PAUSE, HintConstant.RUN, HintConstant.INTERACT,
            };
            var res = GameplayHints.Where((h) => generic.Contains(h.HintConstant)).ToList();
            res.Reverse();
            return res;
        }
        
        public List<HintHolder> Get(HintInputActionType inputActionType)
        {
            // Only the gameplay dictionary is checked. This is enough because Init always builds
            // both dictionaries at once.
            if (_gameplayHints == null)
                Init();
            // Each call returns a new list built from the dictionary values, so callers can change
            // it without touching the cache. Any other action type gets an empty list.
            return inputActionType switch
            {
                HintInputActionType.Gameplay => _gameplayHints.Values.ToList(),
                HintInputActionType.UI => _uiHints.Values.ToList(),
                _ => new List<HintHolder>()
            };
        }

        public HintHolder Get(HintInputActionType inputActionType, HintConstant constant)
        {
            if (_gameplayHints == null)
                Init();
            // Returns null when the constant has no entry, and also for any action type other than
            // Gameplay or UI.
            return inputActionType switch
            {
                HintInputActionType.Gameplay => _gameplayHints.GetValueOrDefault(constant),
                HintInputActionType.UI => _uiHints.GetValueOrDefault(constant),
                _ => null
            };
        }
    }
}
