/*
 * Holds the custom text for the loading, not-found, not-authorized and app-not-running pages as
 * seven strings. Values move both ways between this class and a Hashtable: the Hashtable
 * constructor reads each key, and the explicit operator writes the same seven keys back. A
 * Branding cast to Hashtable and passed back to the constructor therefore uses matching key names.
 * The data-contract attributes fix the member order from 0 to 6.
 */
using System.Collections;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class Branding
    {
        public Branding()
        {

        }

        /// <summary>
        /// Each property is read through GetValue, with the property's own name as the key. Keep
        /// these key strings in step with the ones the explicit operator below writes.
        /// </summary>
        public Branding(Hashtable hashtable)
        {
            LoadingPageTitle = hashtable.GetValue("LoadingPageTitle");
            LoadingPageDescription = hashtable.GetValue("LoadingPageDescription");
            PageNotFoundDescription = hashtable.GetValue("PageNotFoundDescription");
            NotAuthorizedDescription = hashtable.GetValue("NotAuthorizedDescription");
            AppNotRunningDescription = hashtable.GetValue("AppNotRunningDescription");
            PageNotFoundTitle = hashtable.GetValue("PageNotFoundTitle");
            NotAuthorizedTitle = hashtable.GetValue("NotAuthorizedTitle");
        }

        [DataMember(Order = 0)]
        public string LoadingPageTitle { get; set; }

        [DataMember(Order = 1)]
        public string LoadingPageDescription { get; set; }

        [DataMember(Order = 2)]
        public string PageNotFoundDescription { get; set; }

        [DataMember(Order = 3)]
        public string NotAuthorizedDescription { get; set; }

        [DataMember(Order = 4)]
        public string AppNotRunningDescription { get; set; }

        [DataMember(Order = 5)]
        public string PageNotFoundTitle { get; set; }

        [DataMember(Order = 6)]
        public string NotAuthorizedTitle { get; set; }

        /// <summary>
        /// Builds a new Hashtable with the same seven keys the constructor reads. A null Branding
        /// throws NullReferenceException on the first property read.
        /// </summary>
        public static explicit operator Hashtable(Branding b)
        {
            return new Hashtable()
            {
                { "LoadingPageTitle", b.LoadingPageTitle },
                { "LoadingPageDescription", b.LoadingPageDescription },
                { "PageNotFoundDescription", b.PageNotFoundDescription },
                { "NotAuthorizedDescription", b.NotAuthorizedDescription },
                { "AppNotRunningDescription", b.AppNotRunningDescription },
                { "PageNotFoundTitle", b.PageNotFoundTitle },
                { "NotAuthorizedTitle", b.NotAuthorizedTitle }
            };
        }
    }
}
