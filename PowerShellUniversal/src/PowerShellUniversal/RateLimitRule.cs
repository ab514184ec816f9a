/*
 * Defines a rate limit rule that is stored through DataMember ordering and compared by value. Two
 * rules are equal when they have the same Endpoint (ignoring case), Period and Limit. Id and
 * ReadOnly play no part in equality, so rules that differ only in those fields still match.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("New-PSURateLimit")]
    public class RateLimitRule : IConfigurationModel
    {
        [DataMember(Order = 1)]
        [SerializerHint("Endpoint")]
        public string Endpoint { get; set; }
        [DataMember(Order = 2)]
        [SerializerHint("Period")]
        public TimeSpan Period { get; set; }
        [DataMember(Order = 3)]
        [SerializerHint("Limit")]
        public int Limit { get; set; }
        [DataMember(Order = 4)]
        public long Id { get; set; }
        [DataMember(Order = 5)]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Compares the Endpoint without regard to case and compares Period and Limit exactly. For
        /// example, "/API/user" and "/api/user" with the same one-minute Period and Limit 10 are
        /// equal even if their Ids differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is RateLimitRule otherRule))
            {
                return false;
            }

            return Endpoint.Equals(otherRule.Endpoint, StringComparison.OrdinalIgnoreCase) && Period == otherRule.Period && Limit == otherRule.Limit;
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields that Equals compares, and uses the case-insensitive
            // comparer so that endpoints differing only in case hash alike. A null Endpoint is
            // hashed as an empty string.
            return HashCode.Combine(StringComparer.OrdinalIgnoreCase.GetHashCode(Endpoint ?? string.Empty), Period, Limit);
        }
    }

}
