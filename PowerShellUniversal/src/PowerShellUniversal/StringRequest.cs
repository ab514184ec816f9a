using System.Runtime.Serialization;
using System.Security;

namespace PowerShellUniversal
{
    /// <summary>
    /// Simple StringRequest for wrapping a string.
    /// </summary>
    [DataContract]
    public class StringRequest
    {
        /// <summary>
        /// Value of the string
        /// </summary>
        [DataMember(Order = 1)]
        public string Value { get; set; }
        /// <summary>
        /// Default constructor
        /// </summary>
        public StringRequest()
        {
            
        }
        /// <summary>
        /// Constrollable constructor
        /// </summary>
        public StringRequest(string value)
        {
            // Only string-to-StringRequest conversion exists. A null string yields a non-null
            // request whose Value is null.
            this.Value = value;
        }

        /// <summary>
        /// Implicitly converts a string to a StringRequest
        /// </summary>
        public static implicit operator StringRequest(string value) => new StringRequest(value);
    }
}
