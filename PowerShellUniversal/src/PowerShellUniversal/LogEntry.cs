/*
 * One log record for data-contract serialization: the rendered message with its template, level
 * and source fields, plus exception and properties, each kept as text.
 */
using System;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
	[DataContract]
    public class LogEntry
    {
        [DataMember(Order = 1)]
        public string EntryId { get; set; }
        
        [DataMember(Order= 2)]
        public DateTime TimeStamp { get; set; }
        
        [DataMember(Order= 3)]
        public string Message { get; set; }
        
        /// <summary>
        /// Level is a string here, unlike the integer level in LogMessage.
        /// </summary>
        [DataMember(Order = 4)]
        public string Level { get; set; }

        [DataMember(Order = 5)]
        public string Resource { get; set; }
        
        [DataMember(Order = 6)]
        public string Scope { get; set; }
        
        [DataMember(Order= 7)]
        public string Feature { get; set; }
        
        [DataMember(Order= 8)]
        public string NodeName { get; set; }
        
        [DataMember(Order= 9)]
        public string MessageTemplate { get; set; }
        
        /// <summary>
        /// Exception and Properties are plain strings, so any structured detail arrives already
        /// flattened to text.
        /// </summary>
        [DataMember(Order= 10)]
        public string Exception { get; set; }
        
        [DataMember(Order= 11)]
        public string Properties { get; set; }
        
        [DataMember(Order= 12)]
        public long LogId { get; set; }
    }
}
