// Stand-in for RTL TextMeshPro (RTLTMPro): the game names it only in dead `using` lines, so the namespace holds nothing of the library.
namespace RTLTMPro
{
    // An empty namespace is not written into the assembly, so the game's `using RTLTMPro;` would not resolve from
    // another assembly; this internal placeholder keeps the namespace there.
    internal static class NamespacePlaceholder
    {
    }
}
