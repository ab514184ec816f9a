/*
 * Answers whether a computer belongs to any of several groups or to one group, either with no node
 * name or for a given node name.
 */
using System.Collections.Generic;

namespace PowerShellUniversal
{
    public interface IComputerService
    {
        bool ComputerInAnyGroup(IEnumerable<string> groupNames);

        bool ComputerInGroup(string groupName);

        bool ComputerInGroup(string nodeName, string groupName);
    }
}
