/*
 * Draws a clan badge as up to three stacked UIAsyncTexture layers. A badge is a comma-separated
 * list of icon asset ids, taken from clan.displayImage. Each id goes to one layer in order, and
 * layers without an id are cleared. Assigning ClanProxy subscribes to its OnUpdate so the badge
 * redraws when the clan changes, and OnDestroy unsubscribes. When the serialized texture array is
 * missing or the wrong length, layers are taken from child textures or created.
 * SeralizeCurrentBadge joins the three layer ids back into the comma-separated form.
 */
using gs;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.UI;
using System;
using System.Text;
using UnityEngine;

namespace Kitty.Social.Clans
{
    public class ClanBadgeRenderer : MonoBehaviour
    {
        /// <summary>
        /// badgeTextures must have exactly this length, or it is rebuilt before use.
        /// </summary>
        private const int CLAN_BADGE_LAYERS = 3;
        /// <summary>
        /// Used when there is no proxy, no clan, or no display image.
        /// </summary>
        private const string NO_CLAN_BADGE = "icon_NoGuildBadge";

        /// <summary>
        /// Builds a new array on every access. SetRandomBadge picks from these nine ids.
        /// </summary>
        public static string[] IconIds
        {
            get
            {
                return new string[]{ "icon_GuildBadge01", "icon_GuildBadge02", "icon_GuildBadge03",
                /* 03:*/     "icon_GuildBadge04", "icon_GuildBadge05", "icon_GuildBadge06", "icon_GuildBadge07",
                /* 07:*/     "icon_GuildBadge08", "icon_GuildBadge09"};
            }
        }

        [SerializeField]
        private UIAsyncTexture[] badgeTextures;

        private ClanProxy clanProxy;

        /// <summary>
        /// Starts at -1 so the first random pick always differs and the loop ends after one pass.
        /// </summary>
        private int currentBadgeIndex = -1;

        // ---
        // Unity
        // ---
        private void OnDestroy()
        {
            if (clanProxy != null)
            {
                // Unsubscribes so the proxy no longer calls UpdateView on a destroyed renderer.
                clanProxy.OnUpdate -= UpdateView;
                clanProxy = null;
            }

            foreach (UIAsyncTexture texture in badgeTextures)
            {
                texture.TextureAssetId = null;
            }
        }

        // ---
        // Accessors
        // ---

        public ClanProxy ClanProxy 
        {
            set
            {
                // Unsubscribes from the old proxy first, so only the current proxy triggers
                // redraws.
                if (clanProxy != null)
                {
                    clanProxy.OnUpdate -= UpdateView;
                }

                clanProxy = value;

                if (clanProxy != null)
                {
                    clanProxy.OnUpdate += UpdateView;
                }

                // A disabled component does not redraw now and waits for the next OnUpdate from
                // the proxy.
                if (enabled)
                {
                    UpdateView();
                }
            }
        }

        // ---
        // Private Methods
        // ---
        private void UpdateView()
        {
            if (clanProxy == null ||
                clanProxy.Clan == null)
            {
                SetDefaultBadge();
                return;
            }
            SetClanBadge(clanProxy.Clan);
        }

        private void UpdateBadge(string[] badgeIconIds)
        {
            if (badgeTextures == null ||
                badgeTextures.Length != CLAN_BADGE_LAYERS)
            {
                CreateAsyncTextures();
            }

            for (int i = 0; i < CLAN_BADGE_LAYERS; ++i)
            {
                // With ids "a,b", layer 0 gets a, layer 1 gets b and layer 2 is cleared. Ids past
                // the third are ignored.
                if (badgeIconIds != null &&
                    i < badgeIconIds.Length)
                {
                    badgeTextures[i].SetTextureAssetId(badgeIconIds[i]);
                }
                else
                {
                    badgeTextures[i].SetTextureAssetId(null);
                }
            }
        }

        public void SetRandomBadge()
        {
            int lastBadgeIndex = currentBadgeIndex;
            while (currentBadgeIndex == lastBadgeIndex)
            {
                // The integer Random.Range excludes its maximum, so the index is 0 to 8. The loop
                // repeats until it differs from the last pick.
                currentBadgeIndex = UnityEngine.Random.Range(0, IconIds.Length);
            }

            // A random badge uses only the first layer, and the other two are cleared.
            UpdateBadge(new string[] { IconIds[currentBadgeIndex] } );
        }

        public void SetClanBadge(gs.clan.Clan clan)
        {
            if (!string.IsNullOrEmpty(clan.displayImage))
            {
                // An empty segment, as in "a,,b", gives layer 1 an empty id.
                UpdateBadge(clan.displayImage.Split(new char[] { ',' }));
            }
            else
            {
                SetDefaultBadge();
            }
        }

        private void SetDefaultBadge()
        {
            UpdateBadge(new string[]{ NO_CLAN_BADGE });
        }

        public string SeralizeCurrentBadge()
        {
            // Rebuilding here clears the textures found under this object before they are read.
            if (badgeTextures == null ||
                badgeTextures.Length != CLAN_BADGE_LAYERS)
            {
                CreateAsyncTextures();
            }

            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < CLAN_BADGE_LAYERS; ++i)
            {
                // A null id adds nothing, so layers a, b and null give "a,b,".
                stringBuilder.Append(badgeTextures[i].TextureAssetId);

                if (i + 1 != CLAN_BADGE_LAYERS)
                {
                    stringBuilder.Append(",");
                }
            }

            return stringBuilder.ToString();
        }

        private int GetParentDepth()
        {
            // Uses this object's widget depth, then the parent's, then 0. The parent is read
            // without a null check.
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                return widget.depth;
            }

            widget = transform.parent.GetComponent<UIWidget>();
            if (widget != null)
            {
                return widget.depth;
            }

            return 0;
        }

        private void CreateAsyncTextures()
        {
            badgeTextures = new UIAsyncTexture[CLAN_BADGE_LAYERS];
            
            int idx = 0;
            // Layers sit just above the parent depth: parent 10 gives layers at 11, 12 and 13.
            int startingDepth = GetParentDepth()+1;
            // The search includes this object itself, and by default only active children.
            UIAsyncTexture[] textures = GetComponentsInChildren<UIAsyncTexture>();
            foreach (UIAsyncTexture uiAsyncTexture in textures)
            {
                if (idx < CLAN_BADGE_LAYERS)
                {
                    badgeTextures[idx] = uiAsyncTexture;
                    uiAsyncTexture.depth = startingDepth + idx;
                    ++idx;
                }
                else
                {
                    // Extra textures beyond three are disabled, and like the used ones they are
                    // cleared below.
                    uiAsyncTexture.enabled = false;
                }
                uiAsyncTexture.TextureAssetId = null;
            }
            
            // Any layers still missing are created as new child objects at the next depths.
            for (int i = idx; i < CLAN_BADGE_LAYERS; ++i)
            {
                GameObject TextureGameObject = new GameObject("Badge Texture", new Type[] { typeof(UIAsyncTexture) });

                UIAsyncTexture uiAsyncTexture = TextureGameObject.GetComponent<UIAsyncTexture>();
                uiAsyncTexture.transform.SetParent(transform, false);
                uiAsyncTexture.depth = startingDepth + i;
                
                badgeTextures[i] = uiAsyncTexture;
            }
        }
    }

}
