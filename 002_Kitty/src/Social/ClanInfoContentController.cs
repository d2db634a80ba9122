using gs;
using gs.data;
using Kitty.Social.Clans;

namespace Kitty.Social
{
    /// <summary>
    /// Drives the ClanInfo state of the clan tab for one clan, including the join request.
    /// </summary>
    public class ClanInfoContentController
    {
        private readonly ClanProxy clanProxy;

        public ClanInfoContentController(ClanProxy clanProxy)
        {
            this.clanProxy = clanProxy;
        }

        /// <summary>
        /// Clan.join({message}); on success the player's clan data and the proxy are refreshed, a
        /// refusal shows the clan error popup.
        /// </summary>
        public void SendJoinRequest(string message)
        {
            clanProxy.Clan.join(Data.Obj("message", message), reply =>
            {
                GS.Api.ClanManager.syncUser();
                ClientClanManager.UpdateClanProxy(clanProxy.ClanId);
            }, (APIError error) => ClanContentVH.ShowClanError(error));
        }
    }
}
