/*
 * On Awake, writes the application version with a "v" prefix into the TextMeshPro label on this
 * GameObject, so 1.2.0 shows as v1.2.0.
 */
using TMPro;
using UnityEngine;

namespace SydaNex.UI
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class ApplicationVersionShower : MonoBehaviour
    {
        TextMeshProUGUI _text;

        private void Awake()
        {
            _text = GetComponent<TextMeshProUGUI>();
            _text.text = "v" + Application.version;
        }

        private void Update()
        {
        }
    }
}
