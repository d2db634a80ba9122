/*
 * Opens the rewarded-video window for one placement. Launch disables the availability responder
 * and builds a LaunchContext, which shows the loading panel while the RewardedVideoUI asset loads
 * asynchronously, then instantiates the window under the world viewer UI. When the window closes,
 * or the load fails, the context raises Finished, which refreshes the responder. It then releases
 * the loaded asset, destroys the window and hides the loading panel. Each launch gets its own
 * context, and the launcher keeps no reference to it.
 */
using System;

using UnityEngine;

using Kitty.UI.Popup;
using Kitty.Managers;
using Kitty.Utils;

namespace Kitty.GameStates.World.UI.Ads
{
    public class RewardedVideoOfferLauncher : MonoBehaviour
    {
        private class LaunchContext : IDisposable
        {
            private string placementId;
            private Core.AssetManager.AssetLoadProxy loadProxy;
            private bool loading;
            private RewardedVideoUI ui;

            /// <summary>
            /// Starts with an empty handler, so OnClosed can raise it without a null check even
            /// when nothing has subscribed.
            /// </summary>
            public event EventHandler Finished = delegate { };

            /// <summary>
            /// The setter touches the loading panel only when the value changes. Setting true twice
            /// shows it once, and Dispose setting false after OnLoadSuccess already did so does not
            /// hide it a second time.
            /// </summary>
            public bool Loading
            {
                get { return loading; }
                set
                {
                    if (value && !loading)
                    {
                        WorldViewerUI.Instance.ShowLoadingPanel();
                    }
                    else if (!value && loading)
                    {
                        WorldViewerUI.Instance.HideLoadingPanel();
                    }
                    loading = value;
                }
            }

            public LaunchContext(string placementId)
            {
                this.placementId = placementId;
            }

            /// <summary>
            /// Nulling each field after release makes a later call skip the unload and destroy. The
            /// window's own Dispose runs before its GameObject is destroyed.
            /// </summary>
            public void Dispose()
            {
                if (loadProxy != null)
                {
                    Core.AssetManager.AssetManager.Instance.UnloadAssets(loadProxy.LoadId);
                    loadProxy = null;
                }
                if (ui != null)
                {
                    ui.Dispose();
                    Destroy(ui.gameObject);
                    ui = null;
                }
                Loading = false;
            }

            public void Launch()
            {
                Loading = true;
                // The callbacks fire later. The returned proxy is kept so Dispose can unload the
                // asset by its LoadId.
                loadProxy = Core.AssetManager.AssetManager.Instance.LoadAssetAsync(RewardedVideoUI.ASSET_ID, OnLoadSuccess, OnLoadFailure, false);
            }

            private void OnLoadSuccess(Core.AssetManager.AssetLoadProxy proxy)
            {
                Loading = false;

                ui = Core.AssetManager.AssetManager.Instance.Instantiate<GameObject>(RewardedVideoUI.ASSET_ID).GetComponent<RewardedVideoUI>();
                ui.transform.SetParent(WorldViewerUI.Instance.transform, false);
                ui.Init(OnClosed, placementId);
                ui.Show();
            }

            private void OnLoadFailure(Core.AssetManager.AssetLoadError error)
            {
                // A failed load ends the launch as a close does: the loading panel goes, the
                // availability responder is refreshed and the load released.
                OnClosed();
            }

            private void OnClosed()
            {
                // Finished is raised before Dispose, so handlers run while the window and loaded
                // asset still exist.
                Finished(this, EventArgs.Empty);
                Dispose();
            }
        }

        [Tooltip("Rewarded Video Placement ID"), SerializeField]
        private string placementId;
        [Tooltip("Availability responder to disable when the rewarded video UI is shown"), SerializeField]
        private RewardedVideoAvailabilityResponder availabilityResponder;

        public void Launch()
        {
            var ctx = new LaunchContext(placementId);
            // Disabled before the load starts. The Finished handler calls Refresh on both the
            // close path and the failed-load path.
            availabilityResponder.Disable();
			ctx.Finished += (object _, System.EventArgs __) => { availabilityResponder.Refresh(); };
            ctx.Launch();
        }
    }
}
