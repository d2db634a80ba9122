using Kitty.GameStates.World;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// The competition element of the HUD's social region; a press opens the competition hub.
    /// </summary>
    public class CompetitionNotificationUI : MonoBehaviour
    {
        public void Init()
        {
        }

        public void Dispose()
        {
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
    }
}
