using gs;
using gs.data;
using Kitty.Social.Clans;

namespace Kitty.Social
{
    /// <summary>
    /// Drives the ClanInfo state of the clan tab for one clan: the join request form and its sending.
    /// </summary>
    public class ClanInfoContentController
    {
        private readonly ClanProxy clanProxy;
        private readonly ClanJoinRequest joinRequest;

        public ClanInfoContentController(ClanProxy clanProxy, ClanJoinRequest joinRequest)
        {
            this.clanProxy = clanProxy;
            this.joinRequest = joinRequest;
        }

        public void ShowJoinRequest()
        {
            joinRequest.Init(this);
            joinRequest.Show();
        }

        /// <summary>
        /// Clan.join({message}); the reply updates the clan (and the player's clan when let in) and closes the
        /// form; a refusal shows the clan error popup.
        /// </summary>
        public void SendJoinRequest(string message)
        {
            clanProxy.Clan.join(Data.Obj("message", message), reply => joinRequest.Hide(), (APIError error) => ClanContentVH.ShowClanError(error));
        }
    }
}
