/*
 * Response holding a list of preference collections and their selections.
 */
using System.Collections.Generic;

namespace Melvevia.Response
{
    public sealed class AllPreferencesResponseVO
    {
        public List<PreferencesCollectionResponseVO> preferences { get; set; }
    }
}
