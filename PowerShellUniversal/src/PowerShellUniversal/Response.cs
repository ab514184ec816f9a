using System.Collections.Generic;
using System.Runtime.Serialization;
namespace PowerShellUniversal
{
    /// <summary>
    /// A response from the API
    /// </summary>
    [DataContract]
    public class Response<T>
    {
        /// <summary>
        /// The value
        /// </summary>
        [DataMember(Order = 1)]
        public T Value { get; set; }
        /// <summary>
        /// The type of the response, such as whether a result was not found.
        /// </summary>
        [DataMember(Order = 2)]
        public ResponseType Type { get; set; }
        /// <summary>
        /// Default constructor
        /// </summary>
        public Response() { }
        /// <summary>
        /// Value constructor
        /// </summary>
        public Response(T value)
        {
            // A value equal to default(T) is treated as not found, not only null. For example, new
            // Response<int>(0) or new Response<bool>(false) gives Type NotFound, and Value stays
            // at its default.
            if (EqualityComparer<T>.Default.Equals(value, default(T)))
            {
                this.Type = ResponseType.NotFound;
                return;
            }
            // Type is left at the enum's default member when a non-default value is supplied.
            this.Value = value;
        }
        /// <summary>
        /// Type constructor
        /// </summary>
        public Response(ResponseType type)
        {
            this.Type = type;
        }
    }
}
