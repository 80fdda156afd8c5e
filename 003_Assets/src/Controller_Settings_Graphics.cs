/*
 * Greys out a set of graphics controls while the graphics optimizer is on. Start sets their
 * interactable state from the saved GraphicsOptimizer setting. After that, the toggle's value
 * changes drive the same state through Callback.
 */
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerSettingsGraphics : MonoBehaviour
    {
        private MenuScreen _menuScreen;
        [SerializeField]
        private Toggle _aiOptimizerToggle;

        [SerializeField]
        private Selectable[] _thingsNotAvailableForWhenAIOptimizer;

        private void Start()
        {
            // The initial state comes from saved data, not from the toggle. If the array is null
            // this throws, while Callback checks for null.
            _thingsNotAvailableForWhenAIOptimizer.ToList().ForEach(t => t.interactable  = !Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer.SettingsData.GraphicsOptimizer);
        }

        private void OnEnable()
        {
            // The listener is added on enable and removed on disable, so re-enabling the screen
            // never registers Callback twice.
            _aiOptimizerToggle?.onValueChanged.AddListener(Callback);
        }

        private void OnDisable()
        {
            _aiOptimizerToggle?.onValueChanged.RemoveListener(Callback);
        }

        private void Callback(bool activated)
        {
            if (_thingsNotAvailableForWhenAIOptimizer == null) return;

            // activated true makes every listed control non-interactable, and false makes them all
            // interactable again.
            _thingsNotAvailableForWhenAIOptimizer.ToList().ForEach(t => t.interactable  = !activated);
        }
    }
}
