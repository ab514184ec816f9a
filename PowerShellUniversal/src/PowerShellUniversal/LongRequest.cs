using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Simple StringRequest for wrapping a number.
    /// </summary>
    [DataContract]
    public class LongRequest
    {
        /// <summary>
        /// Value of the number
        /// </summary>
        [DataMember(Order = 1)]
        public long Value { get; set; }
        /// <summary>
        /// Default constructor
        /// </summary>
        public LongRequest()
        {
            
        }
        /// <summary>
        /// Constrollable constructor
        /// </summary>
        public LongRequest(long value)
        {
            // Passing through the implicit long conversion into this constructor gives
            // `LongRequest r = 5;` a Value of 5. Converting a null LongRequest back to long throws
            // NullReferenceException.
            this.Value = value;
        }

        /// <summary>
        /// Implicitly converts a LongRequest to a long
        /// </summary>
        public static implicit operator long(LongRequest value) => value.Value;

        /// <summary>
        /// Implicitly converts a long to a LongRequest
        /// </summary>
        public static implicit operator LongRequest(long value) => new LongRequest(value);
    }
}
