/*
 * Keeps a screen overlay marker over a catchable fish in the fishing scene. Init reads the fish's
 * item definition to pick a type state, an icon and a great-catch state, hooks up the tooltip and
 * plays the intro. Update then follows the fish by projecting it through the fishing camera into
 * UI space until it is caught; after that, only the great-catch state can still change.
 * PlayAnimOutro reports completion so the owner can Dispose and destroy the marker, and Dispose
 * drops the tooltip handler and the animator proxy's events.
 */
using Core;
using Kitty.DataModel.Fishing;
using Kitty.Managers;
using Kitty.UI.State;
using Kitty.UI.Tooltips;
using Kitty.Utils;
using System;
using UnityEngine;

namespace Kitty
{
    namespace GameStates.World.Fishing
    {
        public class RevealedFishMarker : MonoBehaviour
        {
            /// <summary>
            /// State names for fishTypeSC, chosen in GetFishTypeState.
            /// </summary>
            private const string STATE_1_1_FISH = "1:1fish";
            private const string STATE_1_MANYBONUS = "1:manybonus";
            private const string STATE_1_MANYFISH = "1:manyfish";
            private const string STATE_ON = "On";
            private const string STATE_OFF = "Off";

            private const string ANIMATION_INTRO = "UI_Anim_FishMarker_Intro";
            private const string ANIMATION_OUTRO = "UI_Anim_FishMarker_Outro";

            [SerializeField]
            private UIAsyncTexture icon;
            [SerializeField]
            private UIStateController fishTypeSC;
            [SerializeField]
            private UIStateController greatCatchSC;
            [SerializeField]
            private TooltipReceiver tooltipReceiver;
            [SerializeField]
            private Animation markerAnimation;
            [SerializeField]
            private Kitty.Utils.AnimatorProxy markerAnimatorProxy;
            [SerializeField]
            private Animation greatCatchAnimation;

            /// <summary>
            /// Added to local Y after the marker is placed over its target.
            /// </summary>
            [SerializeField]
            private float yOffset;

            private Camera fishCamera;
            private FishItemDef fishItemDef;

            /// <summary>
            /// The catchable this marker follows; FishingUI finds markers by this reference, and
            /// Dispose clears it.
            /// </summary>
            public CatchableView TrackedTarget { get; private set; }

            public void Init(CatchableView target, Camera fishCamera)
            {
                TrackedTarget = target;
                this.fishCamera = fishCamera;

                fishItemDef = ItemManager.GetItemDef<FishItemDef>(TrackedTarget.CatchableVO.FishId);
                fishTypeSC.ChangeState(GetFishTypeState(fishItemDef));

                // Wildcard fish skip the character icon load.
                if (!fishItemDef.Wildcard)
                {
                    //Load character icon associated with fish
                    string iconId = FishingManager.GetCharacterIconAssociatedWithFish(target.CatchableVO.FishId);
                    icon.SetTextureAssetId(iconId);
                }

                SetGreatCatchState(TrackedTarget.CatchableVO.GreatCatch);

                // The tooltip receiver is optional, and every use of it is null-checked.
                if (tooltipReceiver != null)
                {
                    tooltipReceiver.ShowTooltipEvent += OnShowTooltip;
                }

                gameObject.SetActive(true);
                UpdatePosition();
                PlayAnimIntro();
            }

            public void Update()
            {
                // Does nothing once Dispose has cleared the target, or when the target has no
                // data.
                if (TrackedTarget == null || TrackedTarget.CatchableVO == null)
                {
                    return;
                }

                // We have different update strategies depending on whether or not the fish is caught.
                if (!TrackedTarget.CatchableVO.Caught)
                {
                    UpdatePosition();
                }
                else
                {
                    // Check to see if we need to update catch states
                    if (TrackedTarget.CatchableVO.GreatCatch && greatCatchSC.CurrentStateName == STATE_OFF)
                    {
                        // Only switches great catch on: a caught fish that becomes a great catch
                        // while the state is Off is switched to On, and nothing here switches it
                        // back off.
                        SetGreatCatchState(TrackedTarget.CatchableVO.GreatCatch);
                    }
                }
            }

            public void UpdatePosition()
            {
                // Two projections: the fish's world position becomes a screen pixel through the
                // fishing camera, then a point in UI space through the UI camera, with depth
                // dropped in between.
                if (TrackedTarget != null)
                {
                    //get screen position of the worldpoint
                    Vector3 screenPoint = fishCamera.WorldToScreenPoint(TrackedTarget.transform.position);
                    //we dont need the z for this application
                    screenPoint.z = 0;
                    //get worldposition of this screeenpoint relative to UIroot as ngui's 3D space is UIroot Space so because our panels and UIs are
                    //a child of UIroot
                    //assumes MainCamera is orthographic
                    transform.position = UICamera.mainCamera.ScreenToWorldPoint(screenPoint);
                    //add localoffset
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + yOffset, transform.localPosition.z);
                }
            }

            public void Dispose()
            {
                if (tooltipReceiver != null)
                {
                    tooltipReceiver.ShowTooltipEvent -= OnShowTooltip;
                }

                fishCamera = null;
                TrackedTarget = null;

                // Clears the proxy's events, including any completion handler that PlayAnimOutro
                // added.
                markerAnimatorProxy.ClearAllEvents();
            }

            public string GetFishTypeState(FishItemDef fishItemDef)
            {
                if (fishItemDef.Wildcard)
                {
                    // Starts at 0 and rises to the highest FeedingValue among wildcards. With
                    // wildcard values 5, 10 and 10, both 10s get "1:manybonus" and the 5 gets
                    // "1:manyfish"; non-wildcard fish always get "1:1fish".
                    int maxPoints = 0;

                    var fishDefs = ItemManager.GetItemDefs<FishItemDef>();
                    foreach (FishItemDef item in fishDefs)
                    {
                        if (item.Wildcard)
                        {
                            if (item.FeedingValue > maxPoints)
                            {
                                maxPoints = item.FeedingValue;
                            }
                        }
                    }

                    // Fish with max feeding value
                    if (fishItemDef.FeedingValue == maxPoints)
                    {
                        return STATE_1_MANYBONUS;
                    }
                    // Any other fish
                    else
                    {
                        return STATE_1_MANYFISH;
                    }
                }
                else
                {
                    return STATE_1_1_FISH;
                }
            }

            public void SetGreatCatchState(bool isGreatCatch)
            {
                greatCatchSC.ChangeState(isGreatCatch ? STATE_ON : STATE_OFF);
            }

            public void PlayAnimIntro()
            {
                markerAnimation.Play(ANIMATION_INTRO);
            }

            /// <summary>
            /// Clearing the proxy's events first leaves only this completion handler attached. The
            /// handler ignores the animation name, so whatever completion the proxy reports runs
            /// onComplete.
            /// </summary>
            public void PlayAnimOutro(Action onComplete = null)
            {
                // Add a handler for knowing when we can clear our marker
                markerAnimatorProxy.ClearAllEvents();
                markerAnimatorProxy.AnimationComplete += (string animation) =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                };
                // Start the animation
                markerAnimation.Play(ANIMATION_OUTRO);
            }

            private void OnShowTooltip(GameObject tooltipTarget)
            {
                if (tooltipReceiver == null)
                {
                    return;
                }

                TooltipManager.TooltipShowSide tooltipSide = GetTooltipShowSideFromUICameraX(transform.position.x);

                PropertyContainer tooltipData = new PropertyContainer();
                tooltipData.Add("header_loc_id", LocalizationUtils.Get(fishItemDef.DisplayNameId));
                tooltipData.Add("body_loc_id", LocalizationUtils.Get(fishItemDef.Id + "-tooltip"));

                TooltipManager.ShowTooltip(
                    TooltipManager.TooltipType.HEADER_BODY,
                    tooltipSide,
                    tooltipTarget.transform,
                    tooltipData
                );
            }

            private TooltipManager.TooltipShowSide GetTooltipShowSideFromUICameraX(float xPos)
            {
                TooltipManager.TooltipShowSide tooltipShowSide = TooltipManager.TooltipShowSide.RIGHT;

                // Corners 0 and 2 are taken as the minimum and maximum of the UI camera's view in
                // world space.
                Vector3[] boundaries = UICamera.mainCamera.GetWorldCorners();
                Vector3 boundaryMin = boundaries[0];
                Vector3 boundaryMax = boundaries[2];

                // Past the midpoint, the tooltip flips to the left: with x running from -1 to 1
                // the midpoint is 0, so a marker at 0.3 opens its tooltip on the left and one at
                // -0.3 on the right.
                float xRange = boundaryMax.x - boundaryMin.x;

                // switch sides if entity x is on the right half of the screen
                if (xPos > (boundaryMin.x + xRange * 0.5f))
                {
                    tooltipShowSide = TooltipManager.TooltipShowSide.LEFT;
                }

                return tooltipShowSide;
            }
        }
    }
}
