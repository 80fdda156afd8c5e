// Stand-in for GameCreator's Stats: Stat and Attribute assets, Traits with runtime stats (Base) and attributes (Value up to the MaxValue of their stat), and a memory of them.
using System;
using System.Collections.Generic;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace GameCreator.Runtime.Stats
{
    public class Stat : ScriptableObject
    {
        [SerializeField] private string m_ID;
        [SerializeField] private double m_Base;

        public string ID => !string.IsNullOrEmpty(m_ID) ? m_ID : name;
        public double Base => m_Base;
    }

    // A value between 0 and the value of its stat (m_MaxValue); it starts at m_StartPercent (0..1) of it.
    public class Attribute : ScriptableObject
    {
        [SerializeField] private string m_ID;
        [SerializeField] private Stat m_MaxValue;
        [SerializeField] private double m_StartPercent;

        public string ID => !string.IsNullOrEmpty(m_ID) ? m_ID : name;
        public Stat MaxValueStat => m_MaxValue;
        public double StartPercent => m_StartPercent;
    }

    public class RuntimeStatData
    {
        public RuntimeStatData(Stat stat)
        {
            Stat = stat;
            Base = stat != null ? stat.Base : 0;
        }

        public Stat Stat { get; }
        public double Base { get; set; }
        /// <summary>
        /// Value is the base alone in this stub, whereas Game Creator's stats also apply their
        /// formula and any modifiers to the base.
        /// </summary>
        public double Value => Base;
    }

    public class RuntimeAttributeData
    {
        private readonly Traits _traits;
        private double _value;
        private bool _started;

        public RuntimeAttributeData(Traits traits, Attribute attribute)
        {
            _traits = traits;
            Attribute = attribute;
        }

        public Attribute Attribute { get; }

        public double MaxValue
        {
            get
            {
                Stat stat = Attribute != null ? Attribute.MaxValueStat : null;
                RuntimeStatData data = stat != null ? _traits.RuntimeStats.Get(stat.ID) : null;
                return data != null ? data.Value : 0;
            }
        }

        public double Value
        {
            get
            {
                if (!_started)
                {
                    _started = true;
                    _value = MaxValue * (Attribute != null ? Attribute.StartPercent : 0);
                }
                return Math.Clamp(_value, 0, Math.Max(0, MaxValue));
            }
            set
            {
                _started = true;
                _value = Math.Clamp(value, 0, Math.Max(0, MaxValue));
            }
        }
    }

    public class RuntimeStats
    {
        private readonly Dictionary<string, RuntimeStatData> _stats = new Dictionary<string, RuntimeStatData>();

        internal RuntimeStats(IEnumerable<Stat> stats)
        {
            foreach (Stat stat in stats)
            {
                if (stat != null)
                {
                    _stats[stat.ID] = new RuntimeStatData(stat);
                }
            }
        }

        public IEnumerable<string> StatsKeys => _stats.Keys;

        public RuntimeStatData Get(string id) => id != null && _stats.TryGetValue(id, out RuntimeStatData data) ? data : null;
    }

    public class RuntimeAttributes
    {
        private readonly Dictionary<string, RuntimeAttributeData> _attributes = new Dictionary<string, RuntimeAttributeData>();

        internal RuntimeAttributes(Traits traits, IEnumerable<Attribute> attributes)
        {
            foreach (Attribute attribute in attributes)
            {
                if (attribute != null)
                {
                    _attributes[attribute.ID] = new RuntimeAttributeData(traits, attribute);
                }
            }
        }

        public IEnumerable<string> AttributesKeys => _attributes.Keys;

        public RuntimeAttributeData Get(string id) => id != null && _attributes.TryGetValue(id, out RuntimeAttributeData data) ? data : null;
    }

    public class Traits : MonoBehaviour
    {
        [SerializeField] private Stat[] m_Stats = new Stat[0];
        [SerializeField] private Attribute[] m_Attributes = new Attribute[0];

        private RuntimeStats _stats;
        private RuntimeAttributes _attributes;

        public RuntimeStats RuntimeStats => _stats ??= new RuntimeStats(Collect());

        public RuntimeAttributes RuntimeAttributes => _attributes ??= new RuntimeAttributes(this, m_Attributes ?? new Attribute[0]);

        // The listed stats and the stats the attributes take their maximum from.
        private IEnumerable<Stat> Collect()
        {
            List<Stat> stats = new List<Stat>(m_Stats ?? new Stat[0]);
            foreach (Attribute attribute in m_Attributes ?? new Attribute[0])
            {
                if (attribute != null && attribute.MaxValueStat != null && !stats.Contains(attribute.MaxValueStat))
                {
                    stats.Add(attribute.MaxValueStat);
                }
            }
            return stats;
        }
    }

    [Serializable]
    public class TokenTraits : Token
    {
        [SerializeField] private List<string> m_Stats = new List<string>();
        [SerializeField] private List<double> m_StatValues = new List<double>();
        [SerializeField] private List<string> m_Attributes = new List<string>();
        [SerializeField] private List<double> m_AttributeValues = new List<double>();

        public TokenTraits(GameObject target)
        {
            Traits traits = target != null ? target.GetComponent<Traits>() : null;
            if (traits == null)
            {
                return;
            }
            foreach (string id in traits.RuntimeStats.StatsKeys)
            {
                m_Stats.Add(id);
                m_StatValues.Add(traits.RuntimeStats.Get(id).Base);
            }
            foreach (string id in traits.RuntimeAttributes.AttributesKeys)
            {
                m_Attributes.Add(id);
                m_AttributeValues.Add(traits.RuntimeAttributes.Get(id).Value);
            }
        }

        internal void Apply(Traits traits)
        {
            for (int i = 0; i < m_Stats.Count && i < m_StatValues.Count; i++)
            {
                RuntimeStatData data = traits.RuntimeStats.Get(m_Stats[i]);
                if (data != null)
                {
                    data.Base = m_StatValues[i];
                }
            }
            for (int i = 0; i < m_Attributes.Count && i < m_AttributeValues.Count; i++)
            {
                RuntimeAttributeData data = traits.RuntimeAttributes.Get(m_Attributes[i]);
                if (data != null)
                {
                    data.Value = m_AttributeValues[i];
                }
            }
        }
    }

    // Remembers the stats' bases and the attributes' values of the Traits on the object.
    [Serializable]
    public class MemoryTraits : Memory
    {
        public override string Title => "Stats and attributes";

        public override Token GetToken(GameObject target) => new TokenTraits(target);

        public override void OnRemember(GameObject target, Token token)
        {
            if (token is TokenTraits tokenTraits && target.TryGetComponent(out Traits traits))
            {
                tokenTraits.Apply(traits);
            }
        }
    }
}
