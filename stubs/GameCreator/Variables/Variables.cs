// Stand-in for GameCreator's local variables: named values (LocalNameVariables) and the getter of a named number.
using System;
using System.Collections.Generic;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace GameCreator.Runtime.Variables
{
    [Serializable]
    public class NameVariable
    {
        [SerializeField] private string m_Name;
        [SerializeField] private string m_Value;

        public string Name => m_Name;
        public string Value => m_Value;
    }

    // Values by name; the initial ones come from m_Variables (text, numbers parsed when read as numbers).
    public class LocalNameVariables : MonoBehaviour
    {
        [SerializeField] private List<NameVariable> m_Variables = new List<NameVariable>();

        private Dictionary<string, object> _values;

        private Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, object>();
                    foreach (NameVariable variable in m_Variables ?? new List<NameVariable>())
                    {
                        if (variable != null && variable.Name != null)
                        {
                            _values[variable.Name] = variable.Value;
                        }
                    }
                }
                return _values;
            }
        }

        public object Get(string name) => name != null && Values.TryGetValue(name, out object value) ? value : null;

        public void Set(string name, object value)
        {
            Values[name] = value;
        }
    }

    // A number held by name in a LocalNameVariables component (0 when missing or not a number).
    [Serializable]
    public class GetDecimalLocalName : PropertyTypeGetDecimal
    {
        [SerializeField] private PropertyGetGameObject m_Variable = GetGameObjectSelf.Create();
        [SerializeField] private string m_Name;

        public override double Get(Args args)
        {
            LocalNameVariables variables = m_Variable != null ? m_Variable.Get<LocalNameVariables>(args) : null;
            object value = variables != null ? variables.Get(m_Name) : null;
            switch (value)
            {
                case null: return 0;
                case IConvertible convertible when !(value is string):
                    return convertible.ToDouble(System.Globalization.CultureInfo.InvariantCulture);
                case string text:
                    return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double number) ? number : 0;
                default: return 0;
            }
        }

        public override string String => $"{m_Variable}[{m_Name}]";

        public static PropertyGetDecimal Create => new PropertyGetDecimal(new GetDecimalLocalName());
    }
}
