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
    /// </summary>
    public class CompetitionNotificationUI : MonoBehaviour
    {
        public void Init()
        {
            GS.Api.ClanManager.OnConnect += OnClanChanged;
            GS.Api.ClanManager.OnDisconnect += OnClanChanged;
            CompetitionDataManager.Instance.Reset();
        }

        public void Dispose()
        {
            GS.Api.ClanManager.OnConnect -= OnClanChanged;
            GS.Api.ClanManager.OnDisconnect -= OnClanChanged;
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
            ((WorldUI)WorldUI.Instance).OnCompetitionButtonClicked();
        }

        private void OnClanChanged(object sender, ClanManagerEventArgs e)
        {
            CompetitionDataManager.Instance.Reset();
        }
    }
}
