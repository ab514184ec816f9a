/*
 * Receives the collection of system events through SetEvents.
 */
using System.Collections.Generic;

namespace PowerShellUniversal
{
    public interface ISystemEventService 
    {
        void SetEvents(IEnumerable<SystemEvent> events);
    }
}
