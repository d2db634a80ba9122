// Stand-in for the Unity engine: the namespaces UnityEngine.UI and UnityEngine.SocialPlatforms, imported but unused.
namespace UnityEngine.UI
{
	internal class NamespaceMarker { }
}

namespace UnityEngine.SocialPlatforms
{
	internal class NamespaceMarker { }
}
