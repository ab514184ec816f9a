/*
 * Carries a snapshot of counts and status: running, today's, failed and waiting jobs, endpoints,
 * dashboards, sessions, pages, scheduled jobs and processes, plus license state and environment
 * names. JobDayHistory and ScriptJobDayHistory give per-day job counts, the second one split by
 * script ID. Uptime is copied from a static value each time a Stats object is built.
 */
using System;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class JobDayHistory
    {
        /// <summary>
        /// The DataMember attributes here sit on public fields rather than properties;
        /// data-contract serialization accepts both.
        /// </summary>
        [DataMember(Order = 1)]
        public DateTime JobDay;

        [DataMember(Order = 2)]
        public int Count;
    }

    [DataContract]
    public class ScriptJobDayHistory
    {
        [DataMember(Order = 1)]
        public long ScriptId;

        [DataMember(Order = 2)]
        public DateTime JobDay;

        [DataMember(Order = 3)]
        public int Count;
    }

    [DataContract]
    public class Stats : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        public int RunningJobs { get; set; }

        [DataMember(Order = 3)]
        public int JobsRunToday { get; set; }

        [DataMember(Order = 4)]
        public int JobsFailedToday { get; set; }

        [DataMember(Order = 5)]
        public int JobsWaitingOnFeedback { get; set; }

        [DataMember(Order = 6)]
        public int Endpoints { get; set; }

        [DataMember(Order = 7)]
        public int RunningDashboards { get; set; }

        [DataMember(Order = 8)]
        public int Sessions { get; set; }

        [DataMember(Order = 9)]
        public bool Licensed { get; set; }

        [DataMember(Order = 10)]
        public DateTime LicenseExpiration { get; set; }

        [DataMember(Order = 11)]
        public string LicensedName { get; set; }

        [DataMember(Order = 12)]
        public string DefaultEnvironment { get; set; }

        [DataMember(Order = 13)]
        public string ApiEnvironment { get; set; }

        [DataMember(Order = 14)]
        public string SecurityEnvironment { get; set; }

        [DataMember(Order = 15)]
        public int Pages { get; set; }

        [DataMember(Order = 16)]
        public int ScheduledJobs { get; set; }

        [DataMember(Order = 17)]
        public string LicenseStatus { get; set; }

        [DataMember(Order = 18)]
        public string Computer { get; set; }

        [DataMember(Order = 19)]
        public long Processes { get; set; }

        /// <summary>
        /// This value is static and has no DataMember, so all instances share it and it is not
        /// serialized itself. Set it before creating Stats objects, because each object copies it
        /// only once.
        /// </summary>
        public static DateTime _uptime { get; set; }

        /// <summary>
        /// The initializer reads _uptime when each Stats is constructed. For example, set _uptime
        /// to T, create a Stats, then set _uptime to U: that Stats still reports T, and only later
        /// objects get U.
        /// </summary>
        [DataMember(Order = 20)]
        public DateTime Uptime { get; set; } = _uptime;
    }
}
