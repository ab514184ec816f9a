/*
 * Attribute that records a name and optional type, default value, serialization kind and flags on
 * a class or property; AccessControl uses it to name its class and each serialized property. Each
 * constructor fills a different set of properties, and the rest keep their defaults unless given
 * as named arguments.
 */
using System;

namespace PowerShellUniversal
{
    public class SerializerHintAttribute : Attribute
    {
        public const string UDIcon = "UDIcon";
        public string Name { get; set; }
        public Type Type { get; set; }
        public SerializationType SerializationType { get; set; }
        public object DefaultValue { get; set; }
        public bool Splat { get; set; }
        public bool DontEscapeString { get; set; }

        public SerializerHintAttribute(string name, Type type = null, bool splat = false, bool dontEscapeString = false)
        {
            this.Name = name;
            this.Type = type;
            this.Splat = splat;
            DontEscapeString = dontEscapeString;
        }

        public SerializerHintAttribute(string name, object defaultValue)
        {
            this.Name = name;
            // Type is taken from the value, so a default of 5 gives typeof(int).
            this.Type = defaultValue.GetType();
            this.DefaultValue = defaultValue;

        }

        public SerializerHintAttribute(string name, object defaultValue, Type type)
        {
            this.Name = name;
            this.Type = type;
            this.DefaultValue = defaultValue;

        }

        /// <summary>
        /// The only constructor that sets SerializationType; Type stays null.
        /// </summary>
        public SerializerHintAttribute(string name, object defaultValue, SerializationType serializationType)
        {
            this.Name = name;
            this.SerializationType = serializationType;
            this.DefaultValue = defaultValue;

        }
    }
}
