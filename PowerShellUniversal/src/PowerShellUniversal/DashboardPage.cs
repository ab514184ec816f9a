/*
 * Describes one dashboard page as a data contract whose properties also carry SerializerHint
 * names, and decides when two pages count as the same. Equals matches pages by a shared nonzero
 * Id, or else by Name ignoring case within one DashboardId. PropertiesEqual walks every public
 * property by reflection to detect any change in content. GetHashCode uses only DashboardId, so
 * both Equals paths stay consistent with the hash.
 */
using System;
using System.Collections;
using System.Management.Automation;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Principal;
using Newtonsoft.Json;

namespace PowerShellUniversal
{
    [SerializerHint("New-UDPage", null)]
    [DataContract]
    public class DashboardPage : IModel
    {
        public DashboardPage()
        {

        }

        /// <summary>
        /// Sets only Name; every other property keeps its default, so until Id or DashboardId is
        /// assigned, Equals compares by Name with DashboardId 0.
        /// </summary>
        public DashboardPage(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Has no DataMember, so the data contract leaves Id out; in JSON it is named "modelId",
        /// which leaves the name "Id" to ComponentId.
        /// </summary>
        [JsonProperty("modelId")]
        public long Id { get; set; }

        [SerializerHint("Url", null)]
        [DataMember(Order = 1)]
        public string Url { get; set; }

        [SerializerHint("Name", null)]
        [DataMember(Order = 2)]
        public string Name { get; set; }

        [SerializerHint("Role", null)]
        [DataMember(Order = 3)]
        public string[]  Role { get; set; }

        [SerializerHint("Content", null)]
        [DataMember(Order = 4)]
        public UniversalDashboard.Models.Endpoint Content { get; set; }
        
        [SerializerHint("Description", null)]
        [DataMember(Order = 5)]
        public string Description { get; set; }

        [SerializerHint("DefaultHomePage", typeof(SwitchParameter))]
        [DataMember(Order = 6)]
        public bool DefaultHomePage { get; set; }

        [SerializerHint("Title", null)]
        [DataMember(Order = 7)]
        public string Title { get; set; }

        [SerializerHint("Blank", typeof(SwitchParameter))]
        [DataMember(Order = 8)]
        public bool Blank { get; set; }
        
        /// <summary>
        /// Holds the loading script as text under member order 9; OnLoading beside it has no
        /// attributes, so the data contract leaves it out.
        /// </summary>
        [SerializerHint("OnLoading", typeof(ScriptBlock))]
        [DataMember(Order = 9)]
        public string Loading { get; set; }

        public object OnLoading { get; set; }

        [SerializerHint("NavigationLayout", null)]
        [DataMember(Order = 10)]
        public string NavLayout { get; set; }

        /// <summary>
        /// Navigation and Icon carry JsonProperty but no DataMember, so only the JSON serializer
        /// writes them; PropertiesEqual still compares them.
        /// </summary>
        [SerializerHint("Navigation", null)]
        [JsonProperty("navigation")]
        public Hashtable[] Navigation { get; set; }

        [SerializerHint("Logo", null)]
        [DataMember(Order = 12)]
        public string Logo { get; set; }

        [DataMember(Order = 13)]
        public UniversalDashboard.Models.Endpoint LoadNavigation { get; set; }

        [SerializerHint("HeaderPosition", null)]
        [DataMember(Order = 14)]
        public string HeaderPosition { get; set; }

        [SerializerHint("HeaderColor", null)]
        [DataMember(Order = 15)]
        public string HeaderColor { get; set; }

        [SerializerHint("HeaderBackgroundColor", null)]
        [DataMember(Order = 16)]
        public string HeaderBackgroundColor { get; set; }

        [DataMember(Order = 17)]
        public UniversalDashboard.Models.Endpoint HeaderContent { get; set; }

        [SerializerHint("HideUserName", typeof(SwitchParameter))]
        [DataMember(Order = 19)]
        public bool HideUserName { get; set; }

        [SerializerHint("Icon", null, SerializationType.UDIcon)]
        [JsonProperty("icon")]
        public Hashtable Icon {get; set;}

        [SerializerHint("HideNavigation", typeof(SwitchParameter))]
        [DataMember(Order = 21)]
        public bool HideNavigation { get; set; }

        [DataMember(Order = 22)]
        public UniversalDashboard.Models.Endpoint LoadTitle { get; set; }
        
        /// <summary>
        /// Written to JSON as "Id", while the numeric model Id goes out as "modelId";
        /// PropertiesEqual skips this property as well as Id.
        /// </summary>
        [JsonProperty("Id")]
        [DataMember(Order = 23)]
        public string ComponentId { get; set; }

        [JsonProperty("dashboardId")]
        public long DashboardId { get; set; }

        [SerializerHint("Static", typeof(SwitchParameter))]
        [DataMember(Order = 24)]
        public bool Static { get; set; }

        [SerializerHint("Generated", typeof(SwitchParameter))]
        [DataMember(Order = 25)]
        public bool Generated { get; set; }

        [SerializerHint("Layout", null)]
        [DataMember(Order = 26)]
        public DesignerPageLayout Layout { get; set; }

        [SerializerHint("BackgroundImage", null)]
        [DataMember(Order = 27)]
        public string BackgroundImage { get; set; }

        [SerializerHint("BackgroundRepeat", typeof(SwitchParameter))]
        [DataMember(Order = 28)]
        public bool BackgroundRepeat { get; set; }

        [DataMember(Order = 29)]
        public string FileName { get; set; }

        [DataMember(Order = 30)]
        public string Template { get; set; }

        /// <summary>
        /// Compares every public property by reflection except Id and ComponentId, so a page loaded
        /// from storage can match one built from script. Arrays compare item by item; hashtables and
        /// endpoints compare with their own Equals.
        /// </summary>
        public bool PropertiesEqual(DashboardPage page)
        {
            // Lists the public properties of DashboardPage itself, so any property added later
            // joins the comparison unless it is skipped by name below.
            var properties = typeof(DashboardPage).GetProperties();
            foreach (var property in properties)
            {
                if (property.Name.Equals("Id"))
                {
                    continue;
                }

                if (property.Name.Equals("ComponentId"))
                {
                    continue;
                }

                var thisValue = property.GetValue(this);
                var pageValue = property.GetValue(page);

                // Both null counts as a match; exactly one null is a mismatch, which also keeps
                // the Equals call below from running on a null value.
                if (thisValue == null && pageValue == null)
                {
                    continue;
                }

                if (thisValue == null && pageValue != null)
                {
                    return false;
                }

                if (thisValue != null && pageValue == null)
                {
                    return false;
                }

                // Values arrive boxed, so Equals is needed here, because == on object would
                // compare references and two true bools would differ. Arrays such as Role take the
                // structural branch: ["Admin","Ops"] matches another ["Admin","Ops"] but not
                // ["Ops","Admin"]. Hashtable and DesignerPageLayout do not override Equals, so
                // Navigation items, Icon and Layout match only when they are the same instance.
                if(thisValue is IStructuralEquatable array ? !array.Equals(pageValue, StructuralComparisons.StructuralEqualityComparer) : !thisValue.Equals(pageValue))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Two pages with the same nonzero Id are equal at once. Otherwise, even when their nonzero
        /// Ids differ, they are equal if Name matches ignoring case and DashboardId agrees. For
        /// example, Id 5 "Home" and Id 7 "home", both in dashboard 3, are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DashboardPage page)
            {
                if (Id != 0 && page.Id == Id)
                {
                    return true;
                }
                else
                {
                    return page.Name.Equals(Name, StringComparison.OrdinalIgnoreCase) && page.DashboardId == DashboardId;
                }
            }

            return false;
        }

        /// <summary>
        /// Hashes DashboardId, which pages equal by Id or by Name share.
        /// </summary>
        public override int GetHashCode()
        {
            return DashboardId.GetHashCode();
        }

        /// <summary>
        /// Returns Name, which is null for a page built with the parameterless constructor until
        /// Name is set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
