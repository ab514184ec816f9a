/*
 * Converts models of T to a script string and back, given a root path; notifyOnError defaults to
 * true, and depth defaults to 0.
 */
using System.Collections.Generic;

namespace UniversalAutomation
{
    public interface IPowerShellSerializer<T>
    {
        string Serialize(IEnumerable<T> model);
        IEnumerable<T> Deserialize(string script, string rootPath, bool notifyOnError = true);
        string SerializeHashtable(object obj, int depth = 0);
    }
}
