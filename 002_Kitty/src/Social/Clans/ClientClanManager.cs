using System.Collections.Generic;
using gs;
using gs.data;

namespace Kitty.Social.Clans
{
    /// <summary>
    /// One ClanProxy per clan id, and the proxy of the player's own clan.
    /// </summary>
    public static class ClientClanManager
    {
        private static readonly Dictionary<string, ClanProxy> proxies = new Dictionary<string, ClanProxy>();
        private static readonly ClanProxy noClanProxy = new ClanProxy(null);

        /// <summary>
        /// The proxy of GS.Api.ClanManager.currentClan; one without a clan when the player has none.
        /// </summary>
        public static ClanProxy ClientClanProxy()
        {
            gs.clan.Clan clan = GS.Api.ClanManager.currentClan;
            if (clan == null)
            {
                return noClanProxy;
            }
            ClanProxy proxy = GetClanProxy(clan.id);
            if (proxy.Clan != clan)
            {
                proxy.SetClan(clan);
            }
            return proxy;
        }

        /// <summary>
        /// Never null: an unknown id gets a new, unloaded proxy.
        /// </summary>
        public static ClanProxy GetClanProxy(string clanId)
        {
            ClanProxy proxy;
            if (!proxies.TryGetValue(clanId, out proxy))
            {
                proxy = new ClanProxy(clanId);
                proxies[clanId] = proxy;
            }
            return proxy;
        }

        /// <summary>
        /// Sets a clan the server sent on its proxy; the player's own clan stays the client's current clan object,
        /// which the gs client keeps up to date from clan replies and searches.
        /// </summary>
        public static ClanProxy SetClan(IDictionary<string, object> clan)
        {
            string clanId = Data.Get<string>(clan, "id");
            gs.clan.Clan current = GS.Api.ClanManager.currentClan;
            if (current != null && current.id == clanId)
            {
                return ClientClanProxy();
            }
            ClanProxy proxy = GetClanProxy(clanId);
            proxy.SetClan(GS.Api.ClanManager.createLocal(clan));
            return proxy;
        }

        /// <summary>
        /// Fetches the clan (a search filtered by id, reply {"clans": [clan]}) and sets it on the
        /// proxy, which raises OnUpdate.
        /// </summary>
        public static void UpdateClanProxy(string clanId)
        {
            ClanProxy proxy = GetClanProxy(clanId);
            GS.Api.ClanManager.search(new List<object> { Data.Obj("id", clanId) }, null, 1, 0, (IDictionary<string, object> reply) =>
            {
                List<object> clans = Data.Opt(reply, "clans", new List<object>());
                if (clans.Count > 0)
                {
                    SetClan((IDictionary<string, object>)clans[0]);
                }
                else
                {
                    proxy.SetClan(null);
                }
            }, (APIError error) =>
            {
            });
        }
    }
}
