/*
 * Formats a dictionary as text: each pair becomes key, keyValueDelimiter, value in enumeration
 * order, and the pairs are joined by keyValuePairDelimiter, so "=" and ";" turn {a:1, b:2} into
 * "a=1;b=2".
 */
using System.Collections.Generic;

namespace MotionDatabaseTools.Internal.Utilities
{
    static class DictionaryExtensions
    {
        public static string ToDelimiterSeparatedString<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, string keyValueDelimiter, string keyValuePairDelimiter)
        {
            var keysAndValues = new List<string>();

            foreach (var kvp in dictionary)
            {
                keysAndValues.Add($"{kvp.Key}{keyValueDelimiter}{kvp.Value}");
            }

            return keysAndValues.ToDelimeterSeparatedString(keyValuePairDelimiter);
        }
    }
}
