/*
 * Returns the social id when set, otherwise the client id, or an empty string when no API exists.
 */
using gs;

namespace Kitty.Managers
{
	public static class ServerIdentityManager
	{
		public static string ClientIdentity
		{
			get
			{
				if (GS.GetAPI () == null)
				{
					return string.Empty;
				}

				return !string.IsNullOrEmpty (GS.Api.SocialId) ? GS.Api.SocialId : GS.Api.ClientId;
			}
		}
	}
}
