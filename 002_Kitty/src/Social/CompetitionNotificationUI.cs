using Core;
using gs;
using gs.clan;
using Kitty.GameStates.World;
using Kitty.Social.Competitions;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// The competition element of the HUD's social region; a press opens the competition hub. It loads the
    /// competition data at start and again whenever the player's clan changes, so the hub opens on the first tap.
    /// Its notice shows while the ended competition has rewards left to collect.
    /// </summary>
    public class CompetitionNotificationUI : MonoBehaviour, IEventHandler
    {
        [SerializeField]
        private GameObject noticeGO;

        public GameObject NoticeGO
        {
            get { return noticeGO; }
        }

        public void Init()
        {
            GS.Api.ClanManager.OnConnect += OnClanChanged;
            GS.Api.ClanManager.OnDisconnect += OnClanChanged;
            GlobalEventDispatcher.Subscribe("CLAN_COMP_MANAGER_RELOADED", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_COMPETITION_UPDATED", this, true);
            CompetitionDataManager.Instance.Reset();
            HandleEvent(null, null);
        }

        public void Dispose()
        {
            GS.Api.ClanManager.OnConnect -= OnClanChanged;
            GS.Api.ClanManager.OnDisconnect -= OnClanChanged;
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_MANAGER_RELOADED", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_COMPETITION_UPDATED", this);
        }

        public void HandleEvent(string eventType, object eventData)
        {
            CompetitionDataManager manager = CompetitionDataManager.Instance;
            noticeGO.SetActive(manager.IsLoaded && manager.ClientRewardsReady && !(manager.State.CollectedLeagueRewards && manager.State.CollectedCheckpointRewards));
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnPressed()
        {
            WorldUI.Instance.OnCompetitionButtonClicked();
        }

        private void OnClanChanged(object sender, ClanManagerEventArgs e)
        {
            CompetitionDataManager.Instance.Reset();
        }
    }
}
