// Stand-in for plug-in namespaces the game imports but uses nothing from: one internal type makes each exist.
namespace Fabric { internal static class NamespaceMarker { } }
namespace BestHTTP.Futures { internal static class NamespaceMarker { } }
namespace MiniJSON { internal static class NamespaceMarker { } }
namespace Facebook.MiniJSON { internal static class NamespaceMarker { } }
namespace BadWordFilter { internal static class NamespaceMarker { } }
