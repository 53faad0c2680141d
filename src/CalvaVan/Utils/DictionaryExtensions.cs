using System.Collections.Generic;

namespace CalvaVan.Utils
{
    /// <summary>
    /// Helpers for dictionaries.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Copies every entry of the other dictionary into this one; an entry of the other replaces one with the
        /// same key here. A null other adds nothing.
        /// </summary>
        public static void Merge<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> other)
        {
            if (other == null)
            {
                return;
            }

            foreach (KeyValuePair<TKey, TValue> pair in other)
            {
                dictionary[pair.Key] = pair.Value;
            }
        }
    }
}
