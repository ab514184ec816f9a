/*
 * Extension helpers for string-to-string dictionaries: a lookup whose key match ignores case, and
 * a comparison of two dictionaries by content.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PowerShellUniversal
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Scans the keys in order and takes the first one matching without regard to case. With
        /// both "Name" and "NAME" present, the result depends on enumeration order. A null key or
        /// no match returns defaultValue.
        /// </summary>
        public static string GetValue(this Dictionary<string, string> dictionary, string key, string defaultValue = null)
        {
            var firstKey = dictionary.Keys.FirstOrDefault(k => k.Equals(key, StringComparison.OrdinalIgnoreCase));

            if (firstKey != null)
            {
                return dictionary[firstKey];
            }

            return defaultValue;
        }

        /// <summary>
        /// Two nulls count as equal and one null as unequal. Otherwise the counts must match, and
        /// every key of the first dictionary must be found in the second with an equal value. A
        /// null value in the first dictionary throws NullReferenceException.
        /// </summary>
        public static bool DictionaryEquals(this Dictionary<string, string> dictionary, Dictionary<string, string> otherDictionary)
        {
            if (dictionary is null && otherDictionary is null)
            {
                return true;
            }
            
            if (dictionary is null || otherDictionary is null)
            {
                return false;
            }

            // When both dictionaries use the same key comparer, equal counts plus every key found
            // means neither has extra keys.
            if (dictionary.Count != otherDictionary.Count)
            {
                return false;
            }

            foreach (var key in dictionary.Keys)
            {
                // The lookup uses the second dictionary's own comparer, so a case-insensitive
                // second dictionary matches keys regardless of case.
                if (!otherDictionary.ContainsKey(key))
                {
                    return false;
                }
                else if (!dictionary[key].Equals(otherDictionary[key]))
                {
                    return false;
                }
            }

            return true;
        }
    }

}
