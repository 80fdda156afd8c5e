/*
 * Shows one child out of several. Start keeps an index that is in range (one restored through
 * Index, for example) and otherwise picks a random child. Then only the chosen child is activated.
 * Setting Index reapplies the choice immediately.
 */
using SydaNex.Util;
using UnityEngine;

namespace SydaNex.Props
{
    /// <summary>
    /// Keeps exactly one child active: chosen at random the first time, restored from the index after a load
    /// </summary>
    public class RandomChildActivator : MonoBehaviour
    {
        [SerializeField] private int _index = -1;

        public int Index
        {
            get => _index;
            set
            {
                // When this setter runs before Start, a valid value is kept by Start instead of
                // being replaced by a random one.
                _index = value;
                ActivateChosenChild();
            }
        }

        private void Start()
        {
            if (_index < 0 || _index >= transform.childCount)
            {
                Transform child = transform.GetRandomChild();
                // With no children the index becomes -1, and activation then leaves everything as
                // it is.
                _index = child != null ? child.GetSiblingIndex() : -1;
            }

            ActivateChosenChild();
        }

        private void ActivateChosenChild()
        {
            // Out-of-range indices change nothing: with 3 children, an index of 3 leaves every
            // child's active state untouched.
            if (_index < 0 || _index >= transform.childCount)
            {
                return;
            }

            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(i == _index);
            }
        }
    }
}
