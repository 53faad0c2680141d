// Stand-in for the UnityTriangulation library: the game names it only in dead `using` lines, so the namespace holds nothing of the library.
namespace UnityTriangulation
{
    // An empty namespace is not written into the assembly, so the game's `using UnityTriangulation;` would not resolve from
    // another assembly; this internal placeholder keeps the namespace there.
    internal static class NamespacePlaceholder
    {
    }
}
