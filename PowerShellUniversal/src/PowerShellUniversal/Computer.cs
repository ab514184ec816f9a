/*
 * Data contract for one machine: its name, last heartbeat, status, gRPC port, flags, tags and
 * version, in thirteen ordered members. Equals is not overridden, so two instances with the same
 * Id are still different objects to collections.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UniversalAutomation;

namespace PowerShellUniversal
{
    [DataContract]
    public class Computer : IModel
    {
        [DataMember(Order = 1)]
        public long Id { get; set; }

        [DataMember(Order = 2)]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        public DateTime HeartBeat { get; set; }

        [DataMember(Order = 4)]
        public ComputerStatus Status { get; set; }

        [DataMember(Order = 5)]
        public int GrpcPort { get; set; }

        [DataMember(Order = 6)]
        public string LoadingInfo { get; set; }

        [DataMember(Order = 7)]
        public bool Maintenance { get; set; }

        [DataMember(Order = 8)]
        public bool Deleted { get; set; }

        [DataMember(Order = 9)]
        public string LoginErrorMessage { get; set; }

        /// <summary>
        /// Starts empty so new computers can take tags without a null check. Each ComputerTag can
        /// also point back to its Computer.
        /// </summary>
        [DataMember(Order = 10)]
        public List<ComputerTag> Tags { get; set; } = new List<ComputerTag>();

        [DataMember(Order = 11)]
        public string HangfireServerId { get; set; }

        [DataMember(Order = 12)]
        public int HangfireWorkerCounter { get; set; }

        [DataMember(Order = 13)]
        public string Version { get; set; }

        /// <summary>
        /// Returns null when Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
