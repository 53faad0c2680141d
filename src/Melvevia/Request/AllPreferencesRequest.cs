/*
 * Request body listing preference collections, each a named list of selections. It can be filled
 * from a dictionary of collection name to selections, or one collection at a time.
 */
using System.Collections.Generic;

namespace Melvevia.Request
{
    public sealed class AllPreferencesRequest
    {
        public List<FullPreferencesCollectionRequest> preferences { get; private set; }

        public AllPreferencesRequest()
        {
            preferences = new List<FullPreferencesCollectionRequest>();
        }

        public AllPreferencesRequest(IDictionary<string, IList<string>> allPreferences) : this()
        {
            // One entry is added per key, in the dictionary's enumeration order. allPreferences
            // must be non-null.
            foreach (var pair in allPreferences)
            {
                var collection = pair.Key;
                var selection = pair.Value;

                AddCollection(collection, selection);
            }
        }

        public void AddCollection(string collection, IList<string> settings)
        {
            preferences.Add(new FullPreferencesCollectionRequest(collection, settings));
        }
    }
}
