using Core;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// The tab strip of a social hub. A selection with notify (and Init) dispatches
    /// "SOCIAL_TAB_CLICKED"; the hub reads CurrentTab.
    /// </summary>
    public class SocialHubTabContainer : MonoBehaviour
    {
        [SerializeField]
        private Transform[] tabs = new Transform[0];

        public int CurrentTab { get; private set; }

        public void Init(int tab)
        {
            SelectTab(tab, true);
        }

        public void Dispose()
        {
        }

        public void SelectTab(int tab, bool notify)
        {
            CurrentTab = tab;
            if (notify)
            {
                GlobalEventDispatcher.DispatchEvent("SOCIAL_TAB_CLICKED", tab);
            }
        }

        /// <summary>
        /// A tab's button: selects that tab (the pressed button's place in tabs) and notifies.
        /// </summary>
        public void OnTabPressed()
        {
            SelectTab(System.Array.IndexOf(tabs, UIButton.current.transform), true);
        }

        /// <summary>
        /// World position of the tab's button; the strip's own position when the tab has none.
        /// </summary>
        public Vector3 TabPosition(int tab)
        {
            return tab >= 0 && tab < tabs.Length && tabs[tab] != null ? tabs[tab].position : transform.position;
        }
    }
}
