/*
 * One text, URL and icon entry, serialized with LoginPage through its Links array. With no Equals
 * override, two links are equal only when they are the same object.
 */
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("New-PSULoginPageLink")]
    public class LoginPageLink
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }
        
        [DataMember(Order = 2 )]
        [SerializerHint("Text")]
        public string Text { get; set; }
        
        [DataMember(Order = 3)]
        [SerializerHint("Url")]
        public string Url { get; set; }
        
        [DataMember(Order = 4)]
        [SerializerHint("Icon")]
        public string Icon { get; set; }
    }
}
