/*
 * Treats a List<KeyValue> as a small case-insensitive map. Add appends, ContainsKey tests, and Get
 * and Set act on the first entry whose key matches ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PowerShellUniversal
{
    public static class GrpcExtensions
    {
        /// <summary>
        /// Appends without checking, so a key already present gets a second entry that Get and Set
        /// will not reach.
        /// </summary>
        public static void Add(this List<KeyValue> list, string key, string value)
        {
            list.Add(new KeyValue() { Key = key, Value = value });
        }

        public static string Get(this List<KeyValue> list, string key)
        {
            // Throws InvalidOperationException when no key matches. If "Accept" and "accept" are
            // both present, only the earlier one is read.
            return list.First(m => m.Key.Equals(key, StringComparison.OrdinalIgnoreCase)).Value;
        }

        public static void Set(this List<KeyValue> list, string key, string value)
        {
            // Changes only the first match and throws when there is none. It never appends, so use
            // Add for a new key.
            list.First(m => m.Key.Equals(key, StringComparison.OrdinalIgnoreCase)).Value = value;
        }

        public static bool ContainsKey(this List<KeyValue> list, string key)
        {
            return list.Any(m => m.Key.Equals(key, StringComparison.OrdinalIgnoreCase));
        }
    }
}
