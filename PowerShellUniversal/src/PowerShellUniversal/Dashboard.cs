/*
 * Models a hosted app and an app component as data contracts. On Dashboard, each property with a
 * SerializerHint becomes a parameter of the emitted New-PSUApp command, while DataMember order
 * fixes the contract layout. Members such as Content, Template, ReadOnly, Hidden, AdminConsole,
 * StartTime and DeployTime carry only DataMember, so they travel in the contract but stay out of
 * the command. Booleans are hinted as SwitchParameter, and the string script OnSessionTimeout is
 * hinted as a ScriptBlock.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    /// <summary>
    /// Hosted app, emitted as New-PSUApp. Equality is by name, ignoring case, and Equals throws if
    /// the other app's Name is null.
    /// </summary>
    [SerializerHint("New-PSUApp")]
    [DataContract]
    public class Dashboard : IConfigurationModel
    {
        public Dashboard()
        {
        }

        /// <summary>
        /// Sets only Name; every other property keeps its initializer, so AutoDeploy starts true
        /// and AccessControls starts None.
        /// </summary>
        public Dashboard(string name)
        {
            Name = name;
        }

        [DataMember(Order = 1)]
        public long Id { get; set; }

        /// <summary>
        /// Name is the identity used by Equals and GetHashCode, so renaming an app stored in a hash
        /// set or dictionary key will lose it there.
        /// </summary>
        [SerializerHint("Name")]
        [DataMember(Order = 2)]
        public string Name { get; set; }

        [SerializerHint("FilePath")]
        [DataMember(Order = 3)]
        public string FilePath { get; set; }

        [SerializerHint("BaseUrl")]
        [DataMember(Order = 4)]
        public string BaseUrl { get; set; }

        [SerializerHint("Environment")]
        [DataMember(Order = 5)]
        public string Environment { get; set; }

        /// <summary>
        /// ProcessId, ProcessName and Status are runtime state with no serializer hint, so they are
        /// not part of the emitted configuration.
        /// </summary>
        [DataMember(Order = 6)]
        public int ProcessId { get; set; }

        [DataMember(Order = 7)]
        public string ProcessName { get; set; }

        [DataMember(Order = 8)]
        public DashboardStatus Status { get; set; }

        /// <summary>
        /// Order 19 sits out of sequence. Data contract order is numeric, so AutoDeploy is
        /// serialized after Deployed (order 18), not here.
        /// </summary>
        [SerializerHint("AutoDeploy", typeof(System.Management.Automation.SwitchParameter))]
        [DataMember(Order = 19)]
        public bool AutoDeploy { get;set; } = true;
        
        /// <summary>
        /// Authenticated, GrantAppToken and the other switch-typed flags are plain booleans here;
        /// their hint type makes each one a switch parameter in the command.
        /// </summary>
        [SerializerHint("Authenticated", typeof(System.Management.Automation.SwitchParameter))]
        [DataMember(Order = 9)]
        public bool Authenticated { get; set; }
        
        /// <summary>
        /// Role holds an array of role names and is passed under the singular parameter name Role,
        /// as Tag is below.
        /// </summary>
        [SerializerHint("Role")]
        [DataMember(Order = 10)]
        public string[] Role { get; set; }

        /// <summary>
        /// Content has no hint, so it travels only in the data contract and never appears in the
        /// emitted command.
        /// </summary>
        [DataMember(Order = 11)]
        public string Content { get; set; }

        [SerializerHint("GrantAppToken", typeof(System.Management.Automation.SwitchParameter))]
        [DataMember(Order = 12)]
        public bool GrantAppToken { get; set; }

        [SerializerHint("Debug", typeof(System.Management.Automation.SwitchParameter))]
        [DataMember(Order = 13)]
        public bool Debug { get; set; }

        [SerializerHint("DisableAutoStart", typeof(System.Management.Automation.SwitchParameter))]
        [DataMember(Order = 14)]
        public bool DisableAutoStart { get; set; }

        [SerializerHint("DisableStartupLog", typeof(System.Management.Automation.SwitchParameter))]
        [DataMember(Order = 15)]
        public bool DisableStartupLog { get; set; }

        /// <summary>
        /// Defaults to 0, so a zero value matches the hint default.
        /// </summary>
        [SerializerHint("SessionTimeout", 0)]
        [DataMember(Order = 16)]
        public int SessionTimeout { get; set; }

        /// <summary>
        /// Null means no idle timeout was set, which is distinct from 0.
        /// </summary>
        [SerializerHint("IdleTimeout")]
        [DataMember(Order = 17)]
        public int? IdleTimeout { get; set; }

        /// <summary>
        /// Deployed has no hint, so it is reported in the contract but cannot be set through the
        /// command.
        /// </summary>
        [DataMember(Order = 18)]
        public bool Deployed { get;set;}

        [SerializerHint("Description")]
        [DataMember(Order = 20)]
        public string Description { get;set;}

        [SerializerHint("Credential")]
        [DataMember(Order = 21)]
        public string Credential { get;set;}

        [SerializerHint("DisableErrorToast", typeof(System.Management.Automation.SwitchParameter))]
        [DataMember(Order = 22)]
        public bool DisableErrorToast { get;set;}

        [SerializerHint("Maintenance", typeof(System.Management.Automation.SwitchParameter))]
        [DataMember(Order = 23)]
        public bool Maintenance { get;set;}

        /// <summary>
        /// A list of Tag objects rather than strings, emitted under the parameter name Tag.
        /// </summary>
        [SerializerHint("Tag")]
        [DataMember(Order = 24)]
        public List<Tag> Tag { get; set; }
        [DataMember(Order = 25)]
        public string Template {get;set;}
        [DataMember(Order = 26)]
        public bool ReadOnly {get;set;}

        [SerializerHint("VerboseErrorMessages", typeof(System.Management.Automation.SwitchParameter))]
        [DataMember(Order = 27)]
        public bool VerboseErrorMessages { get; set; }

        [SerializerHint("DisableInteractiveHost", typeof(System.Management.Automation.SwitchParameter))]
        [DataMember(Order = 28)]
        public bool DisableInteractiveHost { get;set;}

        [DataMember(Order = 29)]
        [SerializerHint("Module")]
        public string Module { get;set;}

        [DataMember(Order = 30)]
        [SerializerHint("Command")]
        public string Command { get;set;}

        [DataMember(Order = 31)]
        [SerializerHint("FavIcon")]
        public string FavIcon { get;set;}

        /// <summary>
        /// Defaults to None until it is assigned.
        /// </summary>
        [DataMember(Order = 32)]
        public AccessControlType AccessControls {get;set;} = AccessControlType.None;

        /// <summary>
        /// Hidden and AdminConsole carry no hint, so they are contract-only flags.
        /// </summary>
        [DataMember(Order = 33)]
        public bool Hidden {get;set;}

        [DataMember(Order = 34)]
        public bool AdminConsole { get; set; }

        /// <summary>
        /// Stored as script text; the hint makes it a script block parameter when emitted.
        /// </summary>
        [DataMember(Order = 35)]
        [SerializerHint("OnSessionTimeout", typeof(System.Management.Automation.ScriptBlock))]
        public string OnSessionTimeout { get;set;}

        /// <summary>
        /// Holds computer group names as strings, not ComputerGroup objects, so matching to groups
        /// is done by name.
        /// </summary>
        [DataMember(Order = 36)]
        [SerializerHint("ComputerGroup")]
        public List<string> ComputerGroup { get;set;}

        /// <summary>
        /// StartTime and DeployTime are nullable and unhinted; null stands for no recorded time
        /// rather than a default date.
        /// </summary>
        [DataMember(Order = 37)]
        public DateTime? StartTime { get;set;}

        [DataMember(Order = 38)]
        public DateTime? DeployTime { get;set;}
        
        /// <summary>
        /// Not serialized, so it is null on any deserialized instance.
        /// </summary>
        public UDDashboard DashboardContent{get;set;}

        public override bool Equals(object obj)
        {
            Dashboard dashboard = obj as Dashboard;

            // Compares the other app's Name to this one with case ignored; if only this app's Name
            // is null, string.Equals returns false instead of throwing.
            return dashboard != null && dashboard.Name.Equals(Name, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Ignores case, as Equals does.
        /// </summary>
        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
    }

    /// <summary>
    /// Component record with no class-level SerializerHint and no Equals or GetHashCode override,
    /// so two components compare by reference, unlike Dashboard.
    /// </summary>
    [DataContract]
    public class DashboardComponent : IModel
    {
        public DashboardComponent()
        {
        }

        /// <summary>
        /// Sets only Name; Id, Description, DisplayName, Icon and Module stay null or zero until
        /// assigned.
        /// </summary>
        public DashboardComponent(string name)
        {
            Name = name;
        }

        [DataMember(Order = 1)]
        public long Id { get; set; }

        /// <summary>
        /// Name is the only hinted property of a component; Description, DisplayName, Icon and
        /// Module below travel only in the data contract.
        /// </summary>
        [SerializerHint("Name")]
        [DataMember(Order = 2)]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        public string Description { get; set; }

        [DataMember(Order = 4)]
        public string DisplayName { get; set; }

        [DataMember(Order = 5)]
        public string Icon { get;set;}

        /// <summary>
        /// Module is contract-only here, while Dashboard.Module is also hinted and emitted as a
        /// parameter.
        /// </summary>
        [DataMember(Order = 6)]
        public string Module { get;set;}

    }
}
