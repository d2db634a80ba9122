using System;
using Core;
using UnityEngine;

namespace Kitty.GameStates.World.Fishing
{
    using Constants = Kitty.Events.EventTypes;
    /// <summary>
    /// Scrolls the rock texture horizontally in step with boat moves, driven by the move event
    /// rather than by a per-frame update.
    /// </summary>
    public class FishingRockScroller: MonoBehaviour, IEventHandler
    {
        private const float BASE_SCROLL_MOD = .1f;

        [SerializeField] private Renderer rockRenderer;

        [SerializeField] private float scrollSpeedMod = 1f;

        private float offset;
        private float moveSpeed;
        private float minMoveTime;

        public void Init(float moveSpeed, float minMoveTime)
        {
            this.moveSpeed = moveSpeed;
            this.minMoveTime = minMoveTime;
            GlobalEventDispatcher.Subscribe(Constants.FISH_MOVE_EVENT, this);
        }

        public void Dispose()
        {
            GlobalEventDispatcher.Unsubscribe(Constants.FISH_MOVE_EVENT, this);
        }

        private void UpdateOffset(float newOffset)
        {
            offset = newOffset;
            rockRenderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
        }

        public void HandleEvent(string eventType, object eventData)
        {
            if (eventType == Constants.FISH_MOVE_EVENT)
            {
                float moveAmount = (float)eventData;

                // This stops any running tween before starting the next one, so two tweens never
                // fight over the offset. The stopped tween snaps to its target, so no scroll is
                // lost and the new tween starts from there.
                LeanTween.cancel(gameObject, true);

                // Each move adds to the current offset, so scrolling accumulates. For example, a
                // move of 10 with mod 1 shifts the texture by 1.0.
                float targetOffset = offset + (moveAmount*BASE_SCROLL_MOD*scrollSpeedMod);

                // The duration uses the same formula as the root's boat tween, so the rocks finish
                // together with the boat. The completion callback snaps the offset to the exact
                // target.
                LeanTween.value(gameObject, offset, targetOffset, Mathf.Max(minMoveTime, moveAmount / moveSpeed)).setEase(LeanTweenType.easeInOutSine).setOnUpdate(UpdateOffset)
                    .setOnComplete((object x) => UpdateOffset(targetOffset));
            }
        }

    }
}
