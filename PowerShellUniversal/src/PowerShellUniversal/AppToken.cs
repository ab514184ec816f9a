/*
 * Token record serialized by data contract. It holds the token text, a role, a description, two
 * Identity references (Identity and CreatedBy), a revoked flag and creation, expiry, revocation
 * and last-used dates.
 */
using System;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract()]
    public class AppToken : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        public string Token { get; set; }

        [DataMember(Order = 3)]
        public Identity Identity { get; set; }

        [DataMember(Order = 4)]
        public bool Revoked { get; set; }

        [DataMember(Order = 5)]
        public string Role { get; set; }

        [DataMember(Order = 6)]
        public DateTime Created { get; set; }

        [DataMember(Order = 7)]
        public DateTime Expiration { get; set; }

        /// <summary>
        /// Non-nullable, so an unset date reads as DateTime.MinValue rather than null.
        /// </summary>
        [DataMember(Order = 8)]
        public DateTime RevokedDate { get; set; }

        [DataMember(Order = 9)]
        public Identity CreatedBy { get; set; }

        [DataMember(Order = 10)]
        public string Description { get; set; }

        /// <summary>
        /// Nullable, unlike the other dates, so it can hold no value at all.
        /// </summary>
        [DataMember(Order = 11)]
        public DateTime? LastUsed { get; set; }
    }
}
