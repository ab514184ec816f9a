/*
 * Defines a data-contract schedule model and its parameter type. Schedule decides whether it is
 * valid from Script, Continuous with Delay, OneTime and Cron. It turns TimeZoneString into a
 * NodaTime zone, falling back to UTC. Two schedules are equal when their Names match ignoring
 * case, or, when both names are empty, when their Ids match. ScheduleParameter keeps its value as
 * PSSerializer text in Value, which ObjectValue and DisplayValue read back as JSON or display
 * text. Writing ObjectValue only stores JSON, so DeserializeJson must run afterwards to convert it
 * by Type into Value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using NodaTime;
using Microsoft.Extensions.Logging;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("New-PSUSchedule")]
    public class Schedule : IConfigurationModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        public Identity Identity { get; set; }

        [DataMember(Order = 3)]
        public AppToken AppToken { get; set; }

        [DataMember(Order = 4)]
        [SerializerHint("Cron")]
        public string Cron { get; set; }

        [DataMember(Order = 5)]
        public DateTime? NextExecution { get; set; }

        [DataMember(Order = 6)]
        public string Description { get; set; }

        [DataMember(Order = 7)]
        [SerializerHint("Script")]
        public string Script { get; set; }

        [DataMember(Order = 8)]
        [SerializerHint("TimeZone", "System Default")]
        public string TimeZoneString { get; set; }

        [DataMember(Order = 9)]
        [SerializerHint("Continuous", typeof(System.Management.Automation.SwitchParameter))]
        public bool Continuous { get; set; }
        
        [DataMember(Order = 10)]
        [SerializerHint("Delay")]
        public TimeSpan? Delay { get; set; }

        [DataMember(Order = 11)]
        [SerializerHint("Credential")]
        public string Credential { get; set; }
        
        [DataMember(Order = 12)]
        [SerializerHint("OneTime")]
        public DateTime? OneTime { get; set; }
        
        [DataMember(Order = 13)]
        [SerializerHint("Environment")]
        public string Environment { get; set; }
        
        [DataMember(Order = 14)]
        [SerializerHint("Parameters")]
        public List<ScheduleParameter> Parameters { get; set; }

        [DataMember(Order = 15)]
        [SerializerHint("Name")]
        public string Name { get; set; }

        [DataMember(Order = 16)]
        [SerializerHint("Paused", typeof(System.Management.Automation.SwitchParameter))]
        public bool Paused { get; set; }

        [DataMember(Order = 17)]
        [SerializerHint("Timeout", 0)]
        public int Timeout { get; set; }

        [DataMember(Order = 18)]
        [SerializerHint("Condition", typeof(System.Management.Automation.ScriptBlock))]
        public string Condition { get; set; }

        [DataMember(Order = 19)]
        [SerializerHint("RandomDelay", typeof(System.Management.Automation.SwitchParameter))]
        public bool RandomDelay { get; set; }

        [DataMember(Order = 20)]
        [SerializerHint("Computer")]
        public string Computer { get; set; }

        [DataMember(Order = 21)]
        public bool ReadOnly { get; set; }

        [DataMember(Order = 22)]
        public bool OneWayOneTime { get; set; }

        [DataMember(Order = 23)]
        [SerializerHint("RandomDelayMaximum", 60)]
        public int RandomDelayMaximum { get; set; } = 60;

        public bool Valid => IsValid();

        /// <summary>
        /// A schedule is valid only when it has a Script and at least one trigger: a OneTime time,
        /// Continuous mode, or a non-empty Cron.
        /// </summary>
        private bool IsValid()
        {
            if (Script == null)
            {
                return false;
            }

            // Continuous mode also needs a Delay. For example, Continuous true with Delay null is
            // invalid even though a Script is set.
            if (Continuous)
            {
                if (!Delay.HasValue)
                {
                    return false;
                }
            }

            // A schedule that is not OneTime or Continuous must supply a non-empty Cron
            // expression. When OneTime is set, Cron may be empty.
            if (!OneTime.HasValue && !Continuous && string.IsNullOrEmpty(Cron))
            {
                return false;
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Schedule schedule))
            {
                return false;
            }

            return Equals(schedule);
        }

        public bool Equals(Schedule schedule)
        {
            if (schedule == null)
            {
                return false;
            }

            // When both Names are null or empty, identity falls back to Id. Otherwise the Names
            // are compared ignoring case, so "Backup" equals "backup" whatever their Ids.
            if (string.IsNullOrEmpty(schedule.Name) && string.IsNullOrEmpty(Name))
            {
                return schedule.Id == Id;
            }

            return schedule.Name.EqualsIgnoreCase(Name);
        }

        /// <summary>
        /// Turns TimeZoneString into a zone. Null or empty gives UTC. "System Default", in any
        /// case, gives the host's zone from the TZDB provider. Any other value is looked up as a
        /// TZDB id such as "Europe/Berlin".
        /// </summary>
        public DateTimeZone GetDateTimeZone(ILogger logger)
        {
            if (string.IsNullOrEmpty(TimeZoneString))
            {
                return DateTimeZone.Utc;
            }

            if (TimeZoneString.Equals("System Default", StringComparison.OrdinalIgnoreCase))
            {
                return DateTimeZoneProviders.Tzdb.GetSystemDefault();
            }

            try
            {
                var timeZone = DateTimeZoneProviders.Tzdb.GetZoneOrNull(TimeZoneString);
                // An id the provider does not know returns null and falls back to UTC without
                // logging; only an exception reaches the warning below.
                if (timeZone == null)
                {
                    return DateTimeZone.Utc;
                }

                return timeZone;
            }
            catch (Exception ex)
            {
                // The logger is used only on this path, and the exception is swallowed so callers
                // always receive a usable zone.
                logger.LogWarning($"Failed to find time zone '{TimeZoneString}'. Returning UTC. Exception was {ex}");
                return DateTimeZone.Utc;
            }
        }

        /// <summary>
        /// Shows the Name, or the Id as text when the Name is null or empty, in line with how
        /// Equals identifies schedules.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Name))
            {
                return Id.ToString();
            }

            return Name;
        }

        /// <summary>
        /// The hash follows Equals: Id when Name is empty, otherwise Name ignoring case.
        /// </summary>
        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(Name))
            {
                return Id.GetHashCode();
            }

            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }
    }
    
    /// <summary>
    /// A single named parameter for a schedule. Value holds the PSSerializer text, Type holds a
    /// .NET type name that guides JSON conversion, and Variable is a flag. DataMember Order, not
    /// declaration order, sets the serialized order, so DisplayValue (4) comes before Variable (5).
    /// </summary>
    [DataContract]
    public class ScheduleParameter
    {
        /// <summary>
        /// Holds the JSON written through the ObjectValue setter until DeserializeJson converts it;
        /// it is not serialized itself.
        /// </summary>
        private string _json;

        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public string Value { get; set; }

        [DataMember(Order = 3)]
        public string Type { get; set; }

        [DataMember(Order = 5)]
        public bool Variable { get; set; }

        /// <summary>
        /// A string that displays the value, for display purposes only
        /// </summary>
        [DataMember(Order = 4)]
        public string DisplayValue
        {
            get
            {
                try
                {
                    // Deserializes the PSSerializer text in Value and returns its ToString(). Any
                    // failure, such as Value not being valid serialized text, yields an empty
                    // string.
                    return System.Management.Automation.PSSerializer.Deserialize(Value).ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
            // The setter discards whatever is assigned, so DisplayValue is always recomputed from
            // Value.
            set { }
        }

        /// <summary>
        /// A JSON string that represents the value
        /// </summary>
        [JsonProperty("objectValue")]
        public string ObjectValue
        {
            get
            {
                try
                {
                    // When deserialization produces a PSObject, its BaseObject is serialized so
                    // that the JSON shows the underlying value and not the PSObject wrapper.
                    var value = System.Management.Automation.PSSerializer.Deserialize(Value);
                    if (value is System.Management.Automation.PSObject psObject)
                    {
                        return JsonConvert.SerializeObject(psObject.BaseObject);
                    }

                    return JsonConvert.SerializeObject(value);
                }
                catch
                {
                    // If Value cannot be deserialized, the raw Value string itself is emitted as a
                    // JSON string.
                    return JsonConvert.SerializeObject(Value);
                }
            }
            set
            {
                // A null value or the text "null" in any case clears Value at once and leaves
                // _json untouched.
                if (value == null || value.EqualsIgnoreCase("null"))
                {
                    Value = null;
                    return;
                }
                
                // Other text is only stored here; Value does not change until DeserializeJson is
                // called.
                _json = value;
            }
        }

        /// <summary>
        /// Deserialize the JSON payload
        /// </summary>
        public void DeserializeJson()
        {
            // Chooses a JSON target type from Type, ignoring case, then stores the result in Value
            // as PSSerializer text. For example, Type "System.Boolean" with JSON "true" yields
            // true serialized. A null Type throws inside the try and therefore ends with Value
            // null.
            var json = _json;

            try
            {
                object obj = null;
                if (Type.Equals("System.String[]", StringComparison.OrdinalIgnoreCase))
                {
                    obj = JsonConvert.DeserializeObject<string[]>(json);
                }
                else if (Type.Equals("System.Boolean", StringComparison.OrdinalIgnoreCase))
                {
                    obj = JsonConvert.DeserializeObject<bool>(json);
                }
                else if (Type.Equals("System.Management.Automation.SwitchParameter", StringComparison.OrdinalIgnoreCase))
                {
                    // A SwitchParameter is read as a plain bool, the same as System.Boolean.
                    obj = JsonConvert.DeserializeObject<bool>(json);
                }
                else if (Type.Equals("System.String", StringComparison.OrdinalIgnoreCase))
                {
                    obj = JsonConvert.DeserializeObject<string>(json);
                }
                else if (Type.Equals("System.DateTime", StringComparison.OrdinalIgnoreCase))
                {
                    obj = JsonConvert.DeserializeObject<DateTime>(json);
                }
                else
                {
                    // Any type not listed, for example System.Int32, is read as a JSON string, so
                    // JSON 5 becomes the string "5" rather than a number.
                    obj = JsonConvert.DeserializeObject<string>(json);
                }

                // JSON null read as string or string[] gives a null obj, and Value is cleared
                // instead of serializing null.
                if (obj == null)
                {
                    Value = null;
                    return;
                }

                Value = System.Management.Automation.PSSerializer.Serialize(obj);
            }
            catch
            {
                // Anything fails set the value to null
                Value = null;
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ScheduleParameter otherParameter))
            {
                return false;
            }

            // Name is compared with case sensitivity here, unlike Schedule and Role names; Value
            // uses string.Equals so two null Values match. Type and Variable are ignored.
            return otherParameter.Name.Equals(Name) && string.Equals(otherParameter.Value, Value);
        }

        /// <summary>
        /// Hashes Name and Value, the members Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(Name, Value);
        }

        public override string ToString()
        {
            // Joins the fields with no separator. For example, Name "a", Value "b", Type "c" and
            // Variable false give "abcFalse".
            var builder = new System.Text.StringBuilder();
            builder.Append(Name);
            builder.Append(Value);
            builder.Append(Type);
            builder.Append(Variable.ToString());
            return builder.ToString();
        }
    }

}
