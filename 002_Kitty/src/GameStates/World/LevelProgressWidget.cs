/*
 * Shows the account level and the XP progress within that level, and takes in XP doobers.
 * XpDeltaContexts wait in a set until each raises Applied. Each one then adds its delta to
 * targetXp and restarts a LeanTween from currentXp to targetXp, which calls SetXp on every update.
 * SetXp maps absolute XP through the account XP curve to a level entry and sends level-relative
 * values to the progress bar. SetTargetXp sets the base that deltas add to, so it must reflect the
 * real total before deltas are applied.
 */
using UnityEngine;
using Kitty.DataModel;
using TMPro;
using System.Collections.Generic;
using Kitty.Localization;
using Kitty.Managers;
using Kitty.UI.Tooltips;
using Kitty.GameStates.WorldViewer.UI;

namespace Kitty.GameStates.World
{
    public class LevelProgressWidget : MonoBehaviour, IDooberReceiver
    {
        [SerializeField]
        private ProgressBarWidget progressBarWidget = null;

        [SerializeField]
        private TextMeshPro levelLabel = null;

        /// <summary>
        /// Length of every tween. The tween restarts at each applied delta, whatever the delta's
        /// size.
        /// </summary>
        [SerializeField]
        private float fixedTimestepSeconds = 0.5f;

        [Tooltip("Destination for doobers.")]
        [SerializeField]
        private Transform dooberDestination = null;

        [Tooltip("Tooltip reciever.")]
        [SerializeField]
        private TooltipReceiver tooltipReceiver = null;

        [Tooltip("Hit react anim.")]
        [SerializeField]
        private Animation xpAnimation = null;

        [SerializeField]
        private string onHitAnimation = "HudXPDooberHit";

        /// <summary>
        /// currentXp is the last value the tween reached; targetXp is the running total that tweens
        /// move toward.
        /// </summary>
        private long currentXp;
        private long targetXp;

        /// <summary>
        /// Because this is a set, a context enqueued twice is stored once. Its second handler call
        /// then finds it gone and only unsubscribes.
        /// </summary>
        private HashSet<XpDeltaContext> deltas = new HashSet<XpDeltaContext>();

        // IDooberReceiver.
        public Transform DooberDestination
        {
            get { return dooberDestination; }
        }

        #region Initialization

        public void Init()
        {
            if (tooltipReceiver != null)
            {
                tooltipReceiver.Init();
                tooltipReceiver.ShowTooltipEvent = OnShowTooltip;
            }
        }

        public void Dispose()
        {
            if (tooltipReceiver != null)
            {
                tooltipReceiver.Dispose();
                tooltipReceiver = null;
            }
        }

        #endregion

        #region Setting

        /// <summary>
        /// DesiredValue is set before CurrentValue so the bar jumps straight to xp and has no
        /// interpolation left pending.
        /// </summary>
        private void SetProgress(int level, long xp, long maxXp)
        {
            levelLabel.text = string.Format("{0:D}", level);

            progressBarWidget.MaxValue = maxXp;
            progressBarWidget.DesiredValue = xp;
            progressBarWidget.CurrentValue = xp;
        }

        #endregion

        #region Delta Queueing

        public void EnqueueDelta(XpDeltaContext context)
        {
            context.Applied += OnXpDeltaContextApplied;
            deltas.Add(context);
        }

        private void OnXpDeltaContextApplied(object sender, System.EventArgs e)
        {
            XpDeltaContext context = (XpDeltaContext)sender;
            context.Applied -= OnXpDeltaContextApplied;
            if (deltas.Contains(context))
            {
                deltas.Remove(context);
                targetXp += context.DeltaValue;
                // Cancels any running tween on this object, so the new one starts from the
                // currentXp the old one had reached.
                LeanTween.cancel(gameObject);
                LeanTween.value(gameObject, currentXp, targetXp, fixedTimestepSeconds).setOnUpdate(SetXp);

                // Receiving XP.
                if(context.NewXp > context.OldXp)
                {
                    AudioManager.PlayAudio("sfx_receive_xp");
                }
            }
        }

        /// <summary>
        /// Receives the tween's float values and truncates them to whole XP.
        /// </summary>
        public void SetXp(float xp)
        {
            currentXp = (long)xp;
            XPCurveDef.XPCurveEntry entry = PlayerModel.Instance.AccountXpCurve.GetLevelEntry(currentXp);
            // Example: an entry with MinXp 100 and MaxXp 250, at currentXp 175, gives 75 of 150.
            long lastLevelXp = currentXp - entry.MinXp;
            long levelEntryMaxXp = entry.MaxXp - entry.MinXp;
            // At the top level with XP exactly at its MaxXp, the value is raised by one. With the
            // numbers above, currentXp 250 shows 151 against 150.
            if (entry.Level == PlayerModel.Instance.MaxLevel && currentXp == entry.MaxXp)
            {
                lastLevelXp++;
            }
            SetProgress(entry.Level, lastLevelXp, levelEntryMaxXp);
        }

        /// <summary>
        /// Moves no display; it only sets the base that the next applied delta builds on.
        /// </summary>
        public void SetTargetXp(long xp)
        {
            targetXp = xp;
        }
        #endregion

        #region Delegates/Behaviours

        private void OnShowTooltip(GameObject tooltipTarget)
        {
            Core.PropertyContainer container = new Core.PropertyContainer(new object[] { "header_loc_id", "account-level-tooltip-header", "body_loc_id", "account-level-tooltip-body" });
            TooltipManager.ShowTooltip(TooltipManager.TooltipType.HEADER_BODY, TooltipManager.TooltipShowSide.RIGHT, transform, container);
        }

        public void PrepareToReceiveDoober() { }

        public void PlayHitReact()
        {
            xpAnimation.Play(onHitAnimation);
        }
        #endregion
    }
}
