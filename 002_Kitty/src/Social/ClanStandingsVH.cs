using Kitty.UI;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// The standings panel ("SocialCompetition_CompetitionPanel").
    /// </summary>
    public class ClanStandingsVH : MonoBehaviour
    {
        [SerializeField]
        public MenuTransition menuTransition;
    }
}
