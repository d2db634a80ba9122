using System;
using System.Collections.Generic;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// The social hub ("SocialHubContainerSmall"): the friend cards; a card's visit button calls
    /// the onVisitPlayer callback given to Show.
    /// </summary>
    public class SocialVH : MonoBehaviour
    {
        private Action onClosed;
        private Action<string, IDictionary<string, object>> onVisitPlayer;

        public void Init(Action onClosed)
        {
            this.onClosed = onClosed;
        }

        public void Show(Action<string, IDictionary<string, object>> onVisitPlayer, int targetTab)
        {
            this.onVisitPlayer = onVisitPlayer;
            gameObject.SetActive(true);
        }

        public void Dispose()
        {
            onClosed = null;
            onVisitPlayer = null;
        }
    }
}
