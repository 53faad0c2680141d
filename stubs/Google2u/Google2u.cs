// Stand-in for Google2u, the Google Sheets import tool: the game names it only in dead `using` lines, so the namespace holds nothing of the library.
namespace Google2u
{
    // An empty namespace is not written into the assembly, so the game's `using Google2u;` would not resolve from
    // another assembly; this internal placeholder keeps the namespace there.
    internal static class NamespacePlaceholder
    {
    }
}
