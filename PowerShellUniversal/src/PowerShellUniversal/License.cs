/*
 * Holds a license's key text, holder, validity period, seat count and flags as a data contract,
 * and its identity rests on the key text alone. A second, plain type carries per-product status:
 * whether a product is licensed or expired, and its seats.
 */
using System;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("Set-PSULicense")]
    public class License : IConfigurationModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        [SerializerHint("Key")]
        public string LicenseText { get; set; }

        [DataMember(Order = 3)]
        public string Licensee { get; set; }

        [DataMember(Order = 4)]
        public DateTime StartDate { get; set; }

        [DataMember(Order = 5)]
        public DateTime EndDate { get; set; }

        [DataMember(Order = 6)]
        public int Seats { get; set; }

        [DataMember(Order = 7)]
        public string Product { get; set; }

        [DataMember(Order = 8)]
        public string Status { get; set; }

        [DataMember(Order = 9)]
        public bool Developer { get; set; }

        [DataMember(Order = 10)]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Two licenses match when their LicenseText agrees ignoring case, so keys "ABC" and "abc"
        /// are the same license whatever their dates, seats or Id.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj is License license &&
                   license.LicenseText.Equals(LicenseText, StringComparison.OrdinalIgnoreCase));
        }

        public override int GetHashCode()
        {
            return LicenseText.GetHashCode();
        }
    }

    /// <summary>
    /// Has no DataContract, so serializers pick up all four public properties by their usual rules.
    /// </summary>
    public class ProductLicenseStatus
    {
        public string Product { get; set; }
        public bool Expired { get; set; }
        public bool Licensed { get; set; }
        public int Seats { get; set; }
    }
}
