using System;
using System.Reflection;

namespace TordeLix.Util
{
    /// <summary>
    /// Wraps an object to read and write its fields, private ones and those of its base classes too.
    /// Used to configure objects whose fields are only edited in the inspector.
    /// </summary>
    public class Reflector
    {
        private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly object _target;
        private readonly Type _type;

        private Reflector(object target, Type type)
        {
            _target = target;
            _type = type ?? target?.GetType();
        }

        /// <param name="type">the type whose fields are searched first, the target's own type when null</param>
        public static Reflector Start(object target, Type type)
        {
            return new Reflector(target, type);
        }

        public object Field(string name)
        {
            FieldInfo field = FindField(name);
            if (field == null)
            {
                return null;
            }

            return field.GetValue(_target);
        }

        public bool Field(string name, object value)
        {
            FieldInfo field = FindField(name);
            if (field == null)
            {
                return false;
            }

            try
            {
                field.SetValue(_target, value);
                return true;
            }
            catch (ArgumentException e)
            {
                Printer.Warning(typeof(Reflector), $"Cannot write {name} of {_type}: {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Wraps the value of the field for chaining
        /// </summary>
        public Reflector AccessField(string name)
        {
            return new Reflector(Field(name), null);
        }

        /// <summary>
        /// Sets a field whose type is an enum (nested in the target's classes, often private) by the name of the value
        /// </summary>
        public bool FieldPrivateEnum(string name, string enumTypeName, string valueName)
        {
            FieldInfo field = FindField(name);
            if (field == null)
            {
                return false;
            }

            Type enumType = field.FieldType.IsEnum && field.FieldType.Name == enumTypeName
                ? field.FieldType
                : FindNestedType(enumTypeName);

            if (enumType == null || !enumType.IsEnum || !Enum.TryParse(enumType, valueName, out object value))
            {
                Printer.Warning(typeof(Reflector), $"Cannot find the value {valueName} of {enumTypeName} for {name} of {_type}");
                return false;
            }

            field.SetValue(_target, value);
            return true;
        }

        private FieldInfo FindField(string name)
        {
            if (_target == null)
            {
                Printer.Warning(typeof(Reflector), $"No object to access the field {name} of");
                return null;
            }

            for (Type type = _type; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, FLAGS);
                if (field != null)
                {
                    return field;
                }
            }

            Printer.Warning(typeof(Reflector), $"No field {name} in {_type}");
            return null;
        }

        private Type FindNestedType(string name)
        {
            for (Type type = _type; type != null; type = type.BaseType)
            {
                Type nested = type.GetNestedType(name, BindingFlags.Public | BindingFlags.NonPublic);
                if (nested != null)
                {
                    return nested;
                }
            }

            return null;
        }
    }

    public static class ReflectorExtensions
    {
        /// <summary>
        /// Wraps the object in a Reflector
        /// </summary>
        public static Reflector Start(this object target)
        {
            return Reflector.Start(target, null);
        }
    }
}
