using System;
using System.Management.Automation;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PowerShellUniversal
{
    /// <summary>
    /// A Job Parameter
    /// </summary>
    [DataContract]
    public class JobParameter : IModel
    {
        /// <summary>
        /// Id of the parameter
        /// </summary>
        [DataMember(Order = 1)] public long Id { get; set; }
        /// <summary>
        /// Name of the parameter.
        /// </summary>
        [DataMember(Order = 2)] public string Name { get; set; }
        /// <summary>
        /// DisplayName of the attribute.
        /// </summary>
        [DataMember(Order = 3)]
        public string DisplayName { get; set; }
        /// <summary>
        /// Type of the parameter.
        /// </summary>
        [DataMember(Order = 4)] public string Type { get; set; }
        /// <summary>
        /// The associated job.
        /// </summary>
        [DataMember(Order = 5)] public Job Job { get; set; }
        /// <summary>
        /// The value of the parameter
        /// </summary>
        [DataMember(Order = 6)] public string Value { get; set; }
        /// <summary>
        /// A secure string vaue.
        /// </summary>
        [DataMember(Order = 7)] public Variable Variable { get; set; }
        /// <summary>
        /// A flag marking the attribute as a variable
        /// </summary>
        [DataMember(Order = 8)]
        public bool IsVariable { get; set; }
        /// <summary>
        /// The UI input type.
        /// </summary>
        [DataMember(Order = 9)]
        public ParameterType DisplayType { get; set; }
        /// <summary>
        /// JSON Data for the input.
        /// </summary>
        [DataMember(Order = 10)]
        public string JsonData { get; set; }
        /// <summary>
        /// File value
        /// </summary>
        [DataMember(Order = 11)]
        public PSUFile File { get; set; }
        /// <summary>
        /// FileId value
        /// </summary>
        [DataMember(Order = 12)]
        public long? FileId { get; set; }

        /// <summary>
        /// The serialized ToString of the object.
        /// </summary>
        public string DisplayValue
        {
            // Value is expected to be PowerShell CLIXML. Plain text or malformed XML makes
            // Deserialize throw, and the raw Value is shown instead.
            get
            {
                try
                {
                    // A null Value also ends up in the catch, so this property never throws.
                    return PSSerializer.Deserialize(this.Value).ToString();
                }
                catch
                {
                    return this.Value;
                }
            }
        }
        
        /// <summary>
        /// Exposed to JSON clients as "formValue". It holds the deserialized value, not the raw
        /// string.
        /// </summary>
        [JsonProperty("formValue")]
        public object FormValue 
        {
            get
            {
                try
                {
                    var deserialized = PSSerializer.Deserialize(this.Value);
                    // The PSObject wrapper is removed so JSON serialization emits the underlying
                    // object, for example an int or a string, instead of the wrapper's properties.
                    if (deserialized is PSObject pso)
                    {
                        return pso.BaseObject;
                    }

                    return deserialized;
                }
                catch
                {
                    // Anything that fails to deserialize is returned as the original string. The
                    // property's runtime type therefore varies between string and the deserialized
                    // type.
                    return this.Value;
                }
            }
            // Writes are ignored. Deserializing a payload with "formValue" has no effect, and
            // Value is the only source of truth.
            set
            {
                
            }
        }
    }
}
