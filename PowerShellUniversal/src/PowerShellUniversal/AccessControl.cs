/*
 * Holds one access-control entry and defines when two entries count as the same. Role, ObjectId
 * and Tag are compared ignoring case, and ObjectType and Type must be equal. Id and ReadOnly take
 * no part, so entries with different Ids can still compare equal. GetHashCode mixes the same five
 * values, which keeps hash sets and dictionary keys consistent with Equals.
 */
using System;
using System.Collections.Generic;

namespace PowerShellUniversal
{
    [SerializerHint("New-PSUAccessControl")]
    public class AccessControl : IConfigurationModel
    {
        [SerializerHint("Role")]
        public string Role { get; set; }

        [SerializerHint("ObjectId")]
        public string ObjectId { get; set; }

        [SerializerHint("ObjectType")]
        public AccessControlObjectType? ObjectType { get; set; }

        [SerializerHint("Type")]

        public AccessControlType Type { get; set; }
        [SerializerHint("Tag")]
        public string Tag { get; set; }

        /// <summary>
        /// Left out of both Equals and GetHashCode, so changing an entry's Id never changes its
        /// equality or its hash.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Also ignored by Equals and GetHashCode.
        /// </summary>
        public bool ReadOnly { get; set; }

        public override bool Equals(object obj)
        {
            //Check for null and compare run-time types.
            if (obj is AccessControl ac)
            {
                // Strings use OrdinalIgnoreCase, so "Admin" and "admin" match. ObjectType is
                // nullable, and the lifted == operator treats two nulls as equal.
                return ac.Role?.Equals(Role, StringComparison.OrdinalIgnoreCase) == true &&
                    ac.ObjectId?.Equals(ObjectId, StringComparison.OrdinalIgnoreCase) == true &&
                    ac.Tag?.Equals(Tag, StringComparison.OrdinalIgnoreCase) == true &&
                    ac.ObjectType == ObjectType &&
                    ac.Type == Type;
            }
            return false;
        }

        /// <summary>
        /// Hashes the members Equals compares, ignoring case as it does; Id takes no part.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -1360495638;
            hashCode = hashCode * -1521134295 + StringComparer.OrdinalIgnoreCase.GetHashCode(Role ?? string.Empty);
            hashCode = hashCode * -1521134295 + StringComparer.OrdinalIgnoreCase.GetHashCode(ObjectId ?? string.Empty);
            // Nullable<T>.GetHashCode gives 0 for a null ObjectType, so every entry without an
            // object type hashes the same here.
            hashCode = hashCode * -1521134295 + ObjectType.GetHashCode();
            hashCode = hashCode * -1521134295 + Type.GetHashCode();
            hashCode = hashCode * -1521134295 + StringComparer.OrdinalIgnoreCase.GetHashCode(Tag ?? string.Empty);
            return hashCode;
        }
    }
}
