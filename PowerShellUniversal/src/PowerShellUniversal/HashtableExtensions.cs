using System;
using System.Collections;
using System.Linq;

namespace PowerShellUniversal
{
    public static class HashtableExtensions
    {
        /// <summary>
        /// Key match ignores case, and a missing key or a null value returns null. Keys are cast to
        /// string, so a non-string key throws InvalidCastException.
        /// </summary>
        public static string GetValue(this Hashtable hashtable, string key)
        {
            key = hashtable.Keys.Cast<string>().FirstOrDefault(k => k.Equals(key, StringComparison.OrdinalIgnoreCase));
            if (key is null)
                return null;

            if (hashtable.ContainsKey(key))
                return hashtable[key]?.ToString();
            else
                return null;
        }
    }
}
