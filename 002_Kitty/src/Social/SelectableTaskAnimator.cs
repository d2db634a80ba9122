/*
 * Plays named clips for the task selection area and calls back when the requested clip finishes.
 * Play clears earlier completion handlers on the animator proxy before adding its own, so only the
 * latest request's callback can fire.
 */
using UnityEngine;
using Kitty.Utils;

namespace Kitty.Social {
    public class SelectableTaskAnimator : MonoBehaviour
    {
        public const string ALL_OUT_ANIM = "UI_GuildComp_Task_AllOut";
        public const string SELECT_0 = "UI_GuildComp_Task_Select01";
        public const string SELECT_1 = "UI_GuildComp_Task_Select02";
        public const string SELECT_2 = "UI_GuildComp_Task_Select03";
        public const string ALL_NEW = "UI_GuildComp_Task_AllNew";

        [SerializeField]
        Animation selectableTaskAnimation;

        [SerializeField]
        AnimatorProxy selectableAnimatorProxy;

        /// <summary>
        /// Index 0 and 1 get their own clips, and every other value, including negatives, uses the
        /// third select clip.
        /// </summary>
        public string GetTaskSelectAnim(int index) {
            switch(index) {
                case 0:
                    return SELECT_0;
                case 1:
                    return SELECT_1;
                default:
                    return SELECT_2;
            }
        }

        public void Play(string animName, System.Action onComplete) {
            selectableAnimatorProxy.ClearAllEvents();
            // If the clip does not exist, nothing plays and onComplete is not called.
            if(selectableTaskAnimation.GetClip(animName)!=null) {
                selectableAnimatorProxy.AnimationComplete += delegate(string animation) {
                    // The name check keeps the completion of some other clip from triggering this
                    // callback.
                    if(animation == animName && onComplete != null) {
                        onComplete();
                    }
                };
                selectableTaskAnimation.Play(animName);
            }
        }
    }
}
