/*
 * Response with a list of unique display names plus one display name.
 */
using System.Collections.Generic;

namespace Melvevia.Response
{
    public sealed class UniqueDisplayNameResponseVO
    {
        public List<string> uniqueDisplayName { get; set; }
        public string displayName { get; set; }
    }
}
