/*
 * Tracks one terminal session: the Terminal name it came from, its process ID and port, its
 * identity and status, its start and idle times, and whether it is archived. Instances are
 * identified by Id alone.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
    [DataContract]
    public class TerminalInstance : IModel
    {
        [DataMember(Order = 1)]
        public string Terminal { get; set; }

        [DataMember(Order = 2)]
        public int ProcessId { get; set; }

        [DataMember(Order = 3)]
        public Identity Identity { get; set; }

        [DataMember(Order = 4)]
        public TerminalStatus Status { get; set; }

        [DataMember(Order = 5)]
        public DateTime IdleTime { get; set; }

        [DataMember(Order = 6)]
        public DateTime StartTime { get; set; }

        [DataMember(Order = 7)]
        public long Id { get; set; }

        [DataMember(Order = 8)]
        public int Port { get; set; }

        [DataMember(Order = 9)]
        public bool Archived { get; set; }

        /// <summary>
        /// Two instances with the same Id are equal, whatever their other fields hold. Any other
        /// object, including null, goes to object.Equals, which compares references and so gives
        /// false here.
        /// </summary>
        public override bool Equals(object obj)
        {
            var instance = obj as TerminalInstance;

            if (instance != null)
            {
                return instance.Id == Id;
            }

            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            // A seed-and-multiply hash of Id only, which keeps it in line with Equals. The
            // arithmetic wraps on overflow in the default unchecked context.
            var hashCode = -676719764;
            hashCode = hashCode * -1521134295 + Id.GetHashCode();
            return hashCode;
        }
    }
}
