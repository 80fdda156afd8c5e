using GameCreator.Runtime.Melee;
using UnityEngine;

namespace SydaNex.Props
{
    /// <summary>
    /// Inspector data for a prop: a melee skill and an effect object for when the prop is consumed.
    /// Start and Update are empty.
    /// </summary>
    public class PropConfig : MonoBehaviour
    {
        [SerializeField] private Skill _skill;
        [SerializeField] private GameObject _onConsumedEffect;

        public Skill Skill => _skill;

        public GameObject OnConsumedEffect => _onConsumedEffect;
        
        // Start is called once before the first execution of Update after the MonoBehaviour is created
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
