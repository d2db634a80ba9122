// Namespaces the library and the game import without using anything from them. A namespace of another
// assembly exists for the game only while it holds a type, so each holds an empty internal one.
namespace gs.save { internal static class NamespaceMarker { } }
namespace gs.session { internal static class NamespaceMarker { } }
namespace gs.sync { internal static class NamespaceMarker { } }
namespace gs.json { internal static class NamespaceMarker { } }
namespace gs.loaders { internal static class NamespaceMarker { } }
namespace gs.common { internal static class NamespaceMarker { } }
namespace gs.commodity { internal static class NamespaceMarker { } }
namespace gs.unity_extensions { internal static class NamespaceMarker { } }
namespace gs.payload { internal static class NamespaceMarker { } }
namespace gs.msg { internal static class NamespaceMarker { } }
namespace gs.shared.gameConstants { internal static class NamespaceMarker { } }
namespace gs.profiling { internal static class NamespaceMarker { } }
