/*
 * A log record with an integer Level and a DateTimeOffset timestamp, which keeps the UTC offset
 * that a DateTime would drop.
 */
using System;

namespace PowerShellUniversal
{
    public class LogMessage
    {
        public long Id { get; set; }
        public string Message { get; set; }
        
        public string MessageTemplate { get; set; }
        
        public int Level { get; set; }
        
        public DateTimeOffset TimeStamp { get; set; }
        
        public string Exception { get; set; }
        
        public string Properties { get; set; }
    }
}
