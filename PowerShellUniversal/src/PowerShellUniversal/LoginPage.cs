using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("New-PSULoginPage", Splat = true)]
    public class LoginPage : IConfigurationModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }
        
        [DataMember(Order = 2)]
        [SerializerHint("Image")]
        public string Image { get; set; }
        
        [DataMember(Order = 3)]
        [SerializerHint("AppBarLogo")]
        public string AppBarLogo { get; set; }

        [DataMember(Order = 4)]
        [SerializerHint("Title")]
        public string Title { get; set; }

        [DataMember(Order = 5)]
        [SerializerHint("PrimaryColor")]
        public string PrimaryColor { get; set; }

        [DataMember(Order = 6)]
        [SerializerHint("SecondaryColor")]
        public string SecondaryColor { get; set; }

        [DataMember(Order = 7)]
        [SerializerHint("PrimaryFontColor")]
        public string PrimaryFontColor { get; set; }

        [DataMember(Order = 8)]
        [SerializerHint("SecondaryFontColor")]
        public string SecondaryFontColor { get; set; }

        [DataMember(Order = 9)]
        [SerializerHint("HeaderFontColor")]
        public string HeaderFontColor { get; set; }

        [DataMember(Order = 10)]
        [SerializerHint("HeaderColor")]
        public string HeaderColor { get; set; }

        [DataMember(Order = 11)]
        [SerializerHint("Copyright")]
        public string Copyright { get; set; }

        [DataMember(Order = 12)]
        [SerializerHint("Links")]
        public LoginPageLink[] Links { get; set; }

        [DataMember(Order = 13)]
        [SerializerHint("CssStylesheet")]
        public string[] CssStylesheet { get; set; }
        
        /// <summary>
        /// From Order 14 on, members carry no SerializerHint, unlike Title, the colors and the
        /// other branding fields above.
        /// </summary>
        [DataMember(Order = 14)]
        public string[] CssStylesheetIntegrity { get; set; }

        [DataMember(Order = 15)]
        public bool DefaultAuthentication { get; set; }

        [DataMember(Order = 16)]
        public bool DefaultLoginPage { get; set; }

        [DataMember(Order = 17)]
        public string Mode { get; set; }

        [DataMember(Order = 18)]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Only the runtime type is tested, so Id and every styling member are ignored. A HashSet
        /// or Dictionary keyed by LoginPage therefore keeps at most one, and Distinct over a list
        /// of them returns only the first.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is LoginPage page;
        }

        /// <summary>
        /// The same for every LoginPage, since any two are equal.
        /// </summary>
        public override int GetHashCode()
        {
            return -1841238647;
        }
    }
}
