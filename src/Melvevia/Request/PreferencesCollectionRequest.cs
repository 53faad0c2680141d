/*
 * Request bodies for one preference collection: one with just the selections, one also naming the
 * collection. Both copy the given selections into a new list, so later edits to the caller's list
 * are not reflected. A null list throws.
 */
using System.Collections.Generic;

namespace Melvevia.Request
{
    public sealed class PreferencesCollectionRequest
    {
        public List<string> selections { get; private set; }

        public PreferencesCollectionRequest(IList<string> selections)
        {
            this.selections = new List<string>(selections);
        }
    }

    public sealed class FullPreferencesCollectionRequest
    {
        public string collection { get; private set; }
        public List<string> selections { get; private set; }

        public FullPreferencesCollectionRequest(string collection, IList<string> selections)
        {
            this.collection = collection;
            this.selections = new List<string>(selections);
        }
    }
}
