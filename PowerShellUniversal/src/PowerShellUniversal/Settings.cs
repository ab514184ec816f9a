/*
 * Holds the server-wide settings as one flat record: logging, environments, grooming, job limits,
 * rate-limit allow lists, UI switches, git sync, proxy, branding and feature flags. Each stored
 * property has a DataMember Order, and most also have a SerializerHint holding a name and
 * sometimes a value or a type. The class-level hint names Set-PSUSetting. Equality ignores every
 * property, so any two Settings compare equal.
 */
using System;
using System.Collections;
using System.Management.Automation;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    [SerializerHint("Set-PSUSetting", (Type)null, true)]
    public class Settings : IConfigurationModel
    {
        /// <summary>
        /// Order numbers, not declaration order, set the member sequence. Each number from 1 to 62
        /// is used exactly once below, so a new member needs an unused number; reusing one would
        /// give two members the same position.
        /// </summary>
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [SerializerHint("LoggingFilePath")]
        [DataMember(Order = 2)]
        public string LoggingFilePath { get; set; }

        [SerializerHint("LogLevel")]
        [DataMember(Order = 3)]
        public string LogLevel { get; set; }

        [SerializerHint("MicrosoftLogLevel")]
        [DataMember(Order = 4)]
        public string MicrosoftLogLevel { get; set; }

        /// <summary>
        /// Some members carry only a DataMember and no SerializerHint, such as this one,
        /// RepositoryPath, DatabasePath, PathDivider and the Git members at Orders 30 to 33.
        /// </summary>
        [DataMember(Order = 5)]
        public string DefaultPowerShellVersion { get; set; }

        [SerializerHint("DefaultEnvironment")]
        [DataMember(Order = 6)]
        public string DefaultEnvironment { get; set; }

        [DataMember(Order = 7)]
        public string RepositoryPath { get; set; }

        [DataMember(Order = 8)]
        public string DatabasePath { get; set; }

        [DataMember(Order = 9)]
        public char PathDivider { get; set; }

        /// <summary>
        /// The hint holds the same 30 as the initializer. ConcurrentJobLimit, SessionTimeout,
        /// GroomInterval, JobHandshakeTimeout, FallbackLanguageId, LogGroomDays and
        /// ModuleDiscoveryFrequency also repeat their initializer value in their hint.
        /// </summary>
        [SerializerHint("GroomDays", 30)]
        [DataMember(Order = 10)]
        public int GroomDays { get; set; } = 30;

        [SerializerHint("ConcurrentJobLimit", 1000)]
        [DataMember(Order = 11)]
        public int ConcurrentJobLimit { get; set; } = 1000;

        /// <summary>
        /// Boolean flags like this one are hinted with SwitchParameter, the PowerShell type for a
        /// flag given by name alone, rather than with bool.
        /// </summary>
        [SerializerHint("Telemetry", typeof(SwitchParameter))]
        [DataMember(Order = 12)]
        public bool Telemetry { get; set; }

        [SerializerHint("HideApi", typeof(SwitchParameter))]
        [DataMember(Order = 13)]
        public bool HideApi { get; set; }

        [SerializerHint("HideAutomation", typeof(SwitchParameter))]
        [DataMember(Order = 14)]
        public bool HideAutomation { get; set; }

        [SerializerHint("HideDashboard", typeof(SwitchParameter))]
        [DataMember(Order = 15)]
        public bool HideDashboard { get; set; }

        [SerializerHint("HideHomePage", typeof(SwitchParameter))]
        [DataMember(Order = 16)]
        public bool HideHomePage { get; set; }

        [SerializerHint("DisableAutoReload", typeof(SwitchParameter))]
        [DataMember(Order = 17)]
        public bool DisableAutoReload { get; set; }

        [DataMember(Order = 18)]
        public string SecurityPowerShellVersion { get; set; }

        [SerializerHint("SecurityEnvironment")]
        [DataMember(Order = 19)]
        public string SecurityEnvironment { get; set; }

        [SerializerHint("ApiEnvironment")]
        [DataMember(Order = 20)]
        public string ApiEnvironment { get; set; }

        [SerializerHint("DefaultPage")]
        [DataMember(Order = 21)]
        public string DefaultPage { get; set; }

        /// <summary>
        /// No initializer sets the allow-list arrays, so each one is null until it is assigned.
        /// </summary>
        [SerializerHint("RateLimitIpAddressAllowList")]
        [DataMember(Order = 22)]
        public string[] RateLimitIpAddressAllowList { get; set; }

        [SerializerHint("RateLimitEndpointAllowList")]
        [DataMember(Order = 23)]
        public string[] RateLimitEndpointAllowList { get; set; }

        [SerializerHint("RateLimitClientAllowList")]
        [DataMember(Order = 24)]
        public string[] RateLimitClientAllowList { get; set; }

        [SerializerHint("DisableUpdateCheck", typeof(SwitchParameter))]
        [DataMember(Order = 25)]
        public bool DisableUpdateCheck { get; set; }

        [SerializerHint("ScriptBaseFolder")]
        [DataMember(Order = 26)]
        public string ScriptBaseFolder { get; set; }

        [SerializerHint("AdminConsoleTitle", (Type)null, false, true)]
        [DataMember(Order = 27)]
        public string AdminConsoleTitle { get; set; }

        [SerializerHint("AdminConsoleLogo")]
        [DataMember(Order = 28)]
        public string AdminConsoleLogo { get; set; }

        [SerializerHint("SessionTimeout", 25)]
        [DataMember(Order = 29)]
        public int SessionTimeout { get; set; } = 25;

        [DataMember(Order = 30)]
        public string GitRemote { get; set; }

        [DataMember(Order = 31)]
        public string GitBranch { get; set; }

        [DataMember(Order = 32)]
        public GitSyncBehavior GitSyncBehavior { get; set; }

        [DataMember(Order = 33)]
        public bool GitSyncEnabled { get; set; }

        [SerializerHint("GroomInterval", 1)]
        [DataMember(Order = 34)]
        public int GroomInterval { get; set; } = 1;

        [DataMember(Order = 35)]
        [SerializerHint("NotificationLevel", NotificationLevel.Information)]
        public NotificationLevel NotificationLevel { get; set; }

        [DataMember(Order = 36)]
        [SerializerHint("ProxyUri")]
        public string ProxyUri { get; set; }

        [DataMember(Order = 37)]
        [SerializerHint("ProxyCredential")]
        public string ProxyCredential { get; set; }

        [SerializerHint("JobHandshakeTimeout", 30)]
        [DataMember(Order = 38)]
        public int JobHandshakeTimeout { get; set; } = 30;

        [DataMember(Order = 39)]
        [SerializerHint("HideRunAs", typeof(SwitchParameter))]
        public bool HideRunAs { get; set; }

        [DataMember(Order = 40)]
        [SerializerHint("FallbackLanguageId", "en")]
        public string FallbackLanguageId { get; set; } = "en";

        [DataMember(Order = 41)]
        [SerializerHint("Splatting", typeof(SwitchParameter))]
        public bool Splatting { get; set; }

        [DataMember(Order = 42)]
        [SerializerHint("FavIcon")]
        public string FavIcon { get; set; }

        [DataMember(Order = 43)]
        [SerializerHint("ExperimentalFeatures", ExperimentalFeatures.None)]
        public ExperimentalFeatures ExperimentalFeatures { get; set; }

        /// <summary>
        /// The hint name is Features while the property is DisabledFeatures, so search for both
        /// names when renaming.
        /// </summary>
        [DataMember(Order = 44)]
        [SerializerHint("Features", Features.None)]
        public Features DisabledFeatures { get; set; }

        [DataMember(Order = 45)]
        [SerializerHint("LimitIdentities", typeof(SwitchParameter))]
        public bool LimitIdentities { get; set; }


        [DataMember(Order = 46)]
        [SerializerHint("DontLoadProfile", typeof(SwitchParameter))]
        public bool DontLoadProfile { get; set; }

        [DataMember(Order = 47)]
        public bool WindowsCompatEnabled { get; set; }

        [DataMember(Order = 48)]
        [SerializerHint("EnhancedAppTokenSecurity", typeof(SwitchParameter))]
        public bool EnhancedAppTokenSecurity { get; set; }

        [DataMember(Order = 49)]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// This property has no DataMember, so data-contract serialization of Settings leaves it
        /// out even though it has a hint.
        /// </summary>
        [SerializerHint("DefaultDashboardTheme", "AntDesign")]
        public string DefaultDashboardTheme { get; set; }

        [SerializerHint("UseLogoSize", typeof(SwitchParameter))]
        [DataMember(Order = 50)]
        public bool UseLogoSize { get; set; }

        [DataMember(Order = 51)]
        [SerializerHint("DarkTheme", typeof(SwitchParameter))]
        public bool DarkTheme { get; set; }

        [DataMember(Order = 52)]
        [SerializerHint("HideEnvironment", typeof(SwitchParameter))]
        public bool HideEnvironment { get; set; }

        [DataMember(Order = 53)]
        [SerializerHint("HideRunOn", typeof(SwitchParameter))]
        public bool HideRunOn { get; set; }

        [DataMember(Order = 54)]
        [SerializerHint("DisableFormatOnSave", typeof(SwitchParameter))]
        public bool DisableFormatOnSave { get; set; }

        /// <summary>
        /// LogGroomDays uses Order 56 while ContentSecurityPolicy below uses 55. The Order values,
        /// not the line order, decide which comes first.
        /// </summary>
        [SerializerHint("LogGroomDays", 7)]
        [DataMember(Order = 56)]
        public int LogGroomDays { get; set; } = 7;

        [SerializerHint("ContentSecurityPolicy")]
        [DataMember(Order = 55)]
        public string ContentSecurityPolicy { get; set; }

        /// <summary>
        /// Hinted as a Hashtable. Branding converts to one through its explicit operator and can be
        /// rebuilt from one through its Hashtable constructor.
        /// </summary>
        [SerializerHint("Branding", typeof(Hashtable))]
        [DataMember(Order = 57)]
        public Branding Branding { get; set; }

        [DataMember(Order = 58)]
        [SerializerHint("PreformattedJobOutput", typeof(SwitchParameter))]
        public bool PreformattedJobOutput { get; set; }

        /// <summary>
        /// A cron-style five-field expression; this default means every 15 minutes.
        /// </summary>
        [SerializerHint("ModuleDiscoveryFrequency", "*/15 * * * *")]
        [DataMember(Order = 59)]
        public string ModuleDiscoveryFrequency { get; set; } = "*/15 * * * *";

        [SerializerHint("DebuggerEnvironment")]
        [DataMember(Order = 60)]
        public string DebuggerEnvironment { get; set; }

        [SerializerHint("FileEncoding", "utf8")]
        [DataMember(Order = 61)]
        public string FileEncoding { get; set; }

        [SerializerHint("MaxJobMemory", 0)]
        [DataMember(Order = 62)]
        public int MaxJobMemory { get; set; }

        /// <summary>
        /// Every Settings equals every other Settings whatever their values, while null or any
        /// other type gives false. GetHashCode returns the constant 0 to match, so a
        /// HashSet&lt;Settings&gt; or a dictionary keyed by Settings holds at most one entry.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Settings;
        }
        public override int GetHashCode()
        {
            return 0;
        }
    }
}
