// Stand-in for UnityEngine.Networking and UnityEngine.Rendering: the game imports these namespaces
// but binds to nothing in them.
namespace UnityEngine.Networking { internal static class NamespaceMarker { } }
namespace UnityEngine.Rendering { internal static class NamespaceMarker { } }
