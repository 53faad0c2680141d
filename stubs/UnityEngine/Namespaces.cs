// Stand-in for UnityEngine namespaces the code only names in a dead `using` (Networking, Android, Assertions): each holds one internal marker so that it exists.
namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Android
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Assertions
{
    internal static class NamespaceMarker
    {
    }
}
