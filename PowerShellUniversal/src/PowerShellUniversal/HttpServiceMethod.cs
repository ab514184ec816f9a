using System;

namespace PowerShellUniversal
{
    /// <summary>
    /// Configure a method of a REST API
    /// </summary>
    public class HttpServiceMethod : Attribute
    {
        /// <summary>
        /// Create a new HttpMethod
        /// </summary>
        /// <param name="method">The HTTP verb</param>
        /// <param name="route">The route associated with the method</param>
        public HttpServiceMethod(string method, string route)
        {
            // This attribute declares no AttributeUsage, so the framework defaults apply: any
            // target, one instance per target, inherited.
            this.Method = method;
            this.Route = route;
        }
        /// <summary>
        /// The HTTP verb
        /// </summary>
        public string Method { get; set; }
        /// <summary>
        /// The route associated with the method
        /// </summary>
        public string Route { get; set; }
    }
}
