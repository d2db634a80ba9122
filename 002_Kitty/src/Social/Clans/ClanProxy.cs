using System;
using gs.clan;

namespace Kitty.Social.Clans
{
    /// <summary>
    /// Stands for one clan by id; Clan is null until loaded. OnUpdate fires whenever the clan is
    /// set or changes.
    /// </summary>
    public class ClanProxy
    {
        public event Action OnUpdate;

        public ClanProxy(string clanId)
        {
            ClanId = clanId;
        }

        public string ClanId { get; private set; }

        public gs.clan.Clan Clan { get; private set; }

        public void SetClan(gs.clan.Clan clan)
        {
            if (Clan != null)
            {
                Clan.OnChange -= OnClanChange;
            }
            Clan = clan;
            if (Clan != null)
            {
                Clan.OnChange += OnClanChange;
            }
            RaiseUpdate();
        }

        private void OnClanChange(object sender, ClanEventArgs e)
        {
            RaiseUpdate();
        }

        private void RaiseUpdate()
        {
            if (OnUpdate != null)
            {
                OnUpdate();
            }
        }
    }
}
