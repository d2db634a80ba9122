using System;
using System.Collections.Generic;
using Core;
using Core.AssetManager;
using Kitty.Social.Contacts;
using UnityEngine;

namespace Kitty.Social
{
    /// <summary>
    /// The clan hub (asset "ClanVH"). Hide closes it and calls the OnComplete given to Show; a
    /// member's visit button reaches the onVisitPlayer callback.
    /// </summary>
    public class ClanVH : MonoBehaviour
    {
        public const string ASSET_ID = "ClanVH";

        public enum ClanVHStates
        {
            Clan,
            ClanInfo
        }

        private Action onComplete;
        private Action<string, IDictionary<string, object>> onVisitPlayer;

        /// <summary>
        /// A hub under the overlay container, ready to Show.
        /// </summary>
        public static ClanVH CreateClanVH(Transform overlayContainer)
        {
            ClanVH clanVH = AssetManager.Instance.Instantiate<GameObject>(ASSET_ID).GetComponent<ClanVH>();
            clanVH.transform.SetParent(overlayContainer, false);
            clanVH.Init();
            return clanVH;
        }

        public void Init()
        {
            gameObject.SetActive(false);
        }

        public void Show(ClanVHStates state, int tab, PropertyContainer data, Action OnComplete, Action<string, IDictionary<string, object>> onVisitPlayer = null)
        {
            this.onComplete = OnComplete;
            this.onVisitPlayer = onVisitPlayer;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            Action callback = onComplete;
            onComplete = null;
            if (callback != null)
            {
                callback();
            }
        }

        public void Dispose()
        {
            onComplete = null;
            onVisitPlayer = null;
        }

        public void OnVisitPlayerClicked(string userId)
        {
            if (onVisitPlayer != null)
            {
                onVisitPlayer(userId, null);
            }
        }

        public void OpenClanPromotion(Contact contact, gs.clan.Clan clan)
        {
        }
    }
}
