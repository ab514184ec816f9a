/*
 * Models an endpoint whose Url is cached in two parsed forms: GetParts splits it into Part
 * segments, and GetRegex compiles it as a pattern. The Url setter clears both caches, so each is
 * rebuilt lazily on its next call. Equality pairs a case-insensitive Url match with a check that
 * the other endpoint's methods are a subset of this one's, while the hash uses Url alone. Part
 * turns one path segment into either a literal or a colon-prefixed variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Text.RegularExpressions;

namespace PowerShellUniversal
{
    [SerializerHint("New-PSUEndpoint", null)]
    [DataContract]
    public class Endpoint : IConfigurationModel, IModel
    {
        /// <summary>
        /// Backing field for Url; _parts and _regEx are caches derived from it and must be reset
        /// whenever it changes.
        /// </summary>
        private string _url;
        private Part[] _parts;
        private Regex _regEx;

        [DataMember(Order = 1)]
        public long Id { get; set; }

        [SerializerHint("Url", null)]
        [DataMember(Order = 2)]
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                // Clearing the cached parts and regex makes GetParts and GetRegex use the new Url.
                _url = value;
                _parts = null;
                _regEx = null;
            }
        }

        [SerializerHint("Description", null)]
        [DataMember(Order = 3)]
        public string Description { get; set; }

        [SerializerHint("Method", new[] { "GET" })]
        [DataMember(Order = 4)]
        public string[] Method { get; set; }

        [SerializerHint("Endpoint", typeof(ScriptBlock))]
        [DataMember(Order = 5)]
        public string ScriptBlock { get; set; }

        [SerializerHint("Authentication", typeof(SwitchParameter))]
        [DataMember(Order = 6)]
        public bool Authentication { get; set; }

        [SerializerHint("Role", null)]
        [DataMember(Order = 7)]
        public string[] Role { get; set; }

        [SerializerHint("RegEx", typeof(SwitchParameter))]
        [DataMember(Order = 8)]
        public bool RegEx { get; set; }

        [SerializerHint("ErrorAction", ActionPreference.Stop)]
        [DataMember(Order = 9)]
        public ActionPreference ErrorAction { get; set; }

        [SerializerHint("Timeout", 0)]
        [DataMember(Order = 10)]
        public int Timeout { get; set; }

        [SerializerHint("Path", null)]
        [DataMember(Order = 11)]
        public string Path { get; set; }

        [SerializerHint("Environment", null)]
        [DataMember(Order = 12)]
        public string Environment { get; set; }

        /// <summary>
        /// DataMember Order, not the order of declaration, fixes the serialized position, so Tag is
        /// written after FullPath (13) and PersistentLog (14). Tag starts as an empty list, unlike
        /// ComputerGroup, which stays null until it is set.
        /// </summary>
        [SerializerHint("Tag", null)]
        [DataMember(Order = 15)]
        public List<Tag> Tag { get; set; } = new List<Tag>();

        [DataMember(Order = 13)]
        public string FullPath { get; set; }

        [SerializerHint("PersistentLog", typeof(SwitchParameter))]
        [DataMember(Order = 14)]
        public bool PersistentLog { get; set; }

        [DataMember(Order = 16)]
        public bool ReadOnly { get; set; }

        [DataMember(Order = 17)]
        [SerializerHint("Documentation", null)]
        public string Documentation { get; set; }

        [DataMember(Order = 18)]
        [SerializerHint("Module", null)]
        public string Module { get; set; }

        [DataMember(Order = 19)]
        [SerializerHint("Command", null)]
        public string Command { get; set; }

        [DataMember(Order = 20)]
        [SerializerHint("ComputerGroup", null)]
        public List<string> ComputerGroup { get; set; }

        /// <summary>
        /// Has no DataMember, so the data contract does not carry ExecutionEnvironment.
        /// </summary>
        public ExecutionEnvironment ExecutionEnvironment { get; set; }

        /// <summary>
        /// For example, Url "/user/:id/" yields "user" as a literal and "id" as a variable;
        /// RemoveEmptyEntries drops the empty pieces left by leading, trailing or doubled slashes.
        /// The array is reused until Url is set again.
        /// </summary>
        public Part[] GetParts()
        {
            if (_parts == null)
            {
                _parts = Url.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(m => new Part(m, m.StartsWith(":")))
                    .ToArray();
            }

            return _parts;
        }

        /// <summary>
        /// Builds the regex from Url the first time and reuses it until Url changes.
        /// </summary>
        public Regex GetRegex()
        {
            if (_regEx == null)
            {
                // Url is used as the pattern unchanged, so characters such as "." or "?" in a
                // plain path act as regex syntax.
                _regEx = new Regex(Url);
            }

            return _regEx;
        }

        /// <summary>
        /// Checks that every method of the other endpoint appears in this one, so the direction of
        /// the call matters. With this endpoint at GET, POST and the other at GET, the result is
        /// true; reversed, it is false. The Url must also match, ignoring case.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Endpoint endpoint)
            {
                return endpoint.Url.Equals(Url, StringComparison.OrdinalIgnoreCase) && endpoint.Method.All(m => Method.Contains(m));
            }

            return false;
        }

        /// <summary>
        /// Hashes the Url ignoring case; Method takes no part, since Equals only asks for a subset.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Url);
        }

        public override string ToString()
        {
            // For example, Method GET, POST with Url "/user/:id" gives "(GET, POST) /user/:id",
            // and a null Method gives "() /user/:id".
            return string.Format("({0}) {1}", Method == null ? null : string.Join(", ", Method), Url);
        }
    }

    public class Part
    {
        public Part(string value, bool isVariable)
        {
            Value = value;
            IsVariable = isVariable;

            // TrimStart removes every leading colon, so "::id" becomes "id", while a literal
            // segment keeps its text unchanged. Description is not set here.
            if (isVariable)
            {
                Value = Value.TrimStart(new char[] { ':' });
            }
        }

        public bool IsVariable { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
    }
}
