/*
 * Base class for HUD sections that animate in and out through a Unity Animation component. Init
 * lets the subclass activate its content, picks the in and out clips, and poses the region at the
 * start of the in clip. Show and Hide flip IsActive and either play a clip or, when immediate,
 * stop playback and jump to a fixed pose. Subclasses decide whether the region is unlocked, what
 * activation means and how it is disposed.
 */
using UnityEngine;

namespace Kitty.GameStates.World
{
    public abstract class HudRegion : MonoBehaviour
    {
        private const string HUD_ANIM_IN = "HUDAnimSectionIn";
        private const string HUD_ANIM_OUT = "HUDAnimSectionOut";
        private const string HUD_ANIM_IN_COLOR = "HUDAnimSectionInColor";
        private const string HUD_ANIM_OUT_COLOR = "HUDAnimSectionOutColor";
        private const string HUD_ANIM_IN_PANEL = "HUDAnimSectionInPanel";
        private const string HUD_ANIM_OUT_PANEL = "HUDAnimSectionOutPanel";

        [SerializeField]
        private Animation regionAnimation = null;

        public bool IsActive { get; private set; }

        /// <summary>
        /// Resolved once in Init; Show and Hide use them without null checks, so Init must run
        /// first.
        /// </summary>
        private AnimationClip inClip;
        private AnimationClip outClip;

        public virtual void Init()
        {
            SetRegionActive(true);

            // GetClip takes the first of the three names the Animation has. If none match it
            // returns null, and the SampleAnimation call below then throws.
            inClip = GetClip(HUD_ANIM_IN, HUD_ANIM_IN_COLOR, HUD_ANIM_IN_PANEL);
            outClip = GetClip(HUD_ANIM_OUT, HUD_ANIM_OUT_COLOR, HUD_ANIM_OUT_PANEL);

            // Frame 0 of the in clip is the hidden pose, so the region starts hidden while
            // IsActive is still false.
            inClip.SampleAnimation(gameObject, 0);
        }

        public virtual void Show(bool immediate = false)
        {
            // Show does nothing when the region is already shown or when the subclass reports it
            // locked.
            if (IsActive || !Unlocked())
            {
                return;
            }

            IsActive = true;

            if (immediate)
            {
                regionAnimation.Stop();
                // Frame 0 of the out clip is the fully shown pose, which is where an in animation
                // would end.
                outClip.SampleAnimation(gameObject, 0);
            }
            else
            {
                regionAnimation.Play(inClip.name);
            }
        }

        public void Hide(bool immediate = false)
        {
            if (!IsActive)
            {
                return;
            }

            IsActive = false;

            if (immediate)
            {
                regionAnimation.Stop();
                // Likewise, the start of the in clip is the hidden pose.
                inClip.SampleAnimation(gameObject, 0);
            }
            else
            {
                regionAnimation.Play(outClip.name);
            }
        }

        public abstract void Dispose();

        protected abstract bool Unlocked();

        protected abstract void SetRegionActive(bool active);

        /// <summary>
        /// Tries the names in order and returns null when the component has none of them.
        /// </summary>
        private AnimationClip GetClip(params string[] clipNames)
        {
            foreach (string clipName in clipNames)
            {
                AnimationClip clip = regionAnimation.GetClip(clipName);
                if (clip != null)
                {
                    return clip;
                }
            }

            return null;
        }
    }
}
