/*
 * One preference collection's name and selections. The selections list starts empty rather than
 * null.
 */
using System.Collections.Generic;

namespace Melvevia.Response
{
    public sealed class PreferencesCollectionResponseVO
    {
        public PreferencesCollectionResponseVO()
        {
            selections = new List<string>();
        }

        public string collection { get; set; }

        public List<string> selections { get; set; }
    }
}
