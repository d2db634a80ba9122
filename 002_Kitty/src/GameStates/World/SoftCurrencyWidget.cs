/*
 * Shows the soft currency balance as a progress bar against a capacity, with a localized max
 * label, and acts as a landing point for doobers. Init and Dispose pair the tooltip setup with a
 * subscription to the player model's currency changes. SetValues snaps the bar and the label and
 * drops pending deltas. Each queued context waits for its Applied event and then shifts the bar's
 * DesiredValue; moving toward it is left to the bar widget. Any soft-currency drop reported by the
 * model plays the spend animation.
 */
using System;
using System.Collections.Generic;
using Kitty.DataModel;
using Kitty.Localization;
using Kitty.Managers;
using Kitty.UI.Tooltips;
using Kitty.GameStates.WorldViewer.UI;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.GameStates.World
{
	public class SoftCurrencyWidget : MonoBehaviour, IDisposable, IDooberReceiver
	{
	#region UI Variables

		[Header("UI Variables"), Tooltip("Progress bar widget.")]
		[SerializeField] private ProgressBarWidget progressBarWidget = null;
		[Tooltip("Displays the current max currency value.")]
		[SerializeField] private TMPro.TextMeshPro maxLabel = null;
		[Tooltip("Destination for doobers.")]
		[SerializeField] private Transform dooberDestination = null;
		[Tooltip("Tooltip reciever.")]
		[SerializeField] private TooltipReceiver tooltipReceiver = null;
		[Tooltip("Currency animation.")]
		[SerializeField] private Animation currencyAnimation = null;
		
	#endregion

        /// <summary>
        /// Both animation names are set in the inspector. The hit default matches the XP widget's.
        /// </summary>
        [SerializeField] private string onHitAnimation = "HudXPDooberHit";
        [SerializeField] private string onSpendAnimation = "HUDCurrencySpend";

        /// <summary>
        /// Contexts waiting for Applied. Membership decides whether an Applied event still moves
        /// the bar.
        /// </summary>
        private LinkedList<CurrencyDeltaContext> queuedDeltas = new LinkedList<CurrencyDeltaContext>();
        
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
            PlayerModel.Instance.CurrencyChangedEvent += PlayerCurrencyChanged;
        }

        public void Dispose()
        {
            if (tooltipReceiver != null)
            {
                tooltipReceiver.Dispose();
                // Clearing the reference makes a second Dispose skip the tooltip teardown.
                tooltipReceiver = null;
            }
            PlayerModel.Instance.CurrencyChangedEvent -= PlayerCurrencyChanged;
        }

        #endregion

        #region Setting

        /// <summary>
        /// MaxValue is set first, so the fills computed by the next setters use the new capacity.
        /// DesiredValue and then CurrentValue leave the bar snapped with nothing pending. Example:
        /// 300 with max 1000 fills 0.3.
        /// </summary>
        public void SetValues(uint currency, uint maxCurrency)
        {
            // Contexts queued before this snap no longer shift the bar when they apply.
            queuedDeltas.Clear();

            progressBarWidget.MaxValue = maxCurrency;
            progressBarWidget.DesiredValue = currency;
            progressBarWidget.CurrentValue = currency;
            // The {N} token in the max-n text becomes the capacity, for example 1000.
            maxLabel.text = LocalizationUtils.Get("max-n", new Dictionary<string, string>(1){{ "{N}", maxCurrency.ToString() }});
        }

        #endregion

        #region Delta Queueing

        public void EnqueueDelta(CurrencyDeltaContext context)
        {
            // The handler unsubscribes itself on the first Applied event.
            context.Applied += OnCurrencyDeltaContextApplied;
            queuedDeltas.AddLast(context);
        }

        private void OnCurrencyDeltaContextApplied(object sender, EventArgs e)
        {
            CurrencyDeltaContext context = (CurrencyDeltaContext) sender;
            context.Applied -= OnCurrencyDeltaContextApplied;
            // A context dropped by SetValues is still unsubscribed above but moves nothing.
            if (queuedDeltas.Contains(context))
            {
                queuedDeltas.Remove(context);
                // A spend gives a negative delta, which lowers the target.
                progressBarWidget.DesiredValue += context.NewValue - context.OldValue;

                // Receiving currency.
                if (context.NewValue > context.OldValue)
                {
                    AudioManager.PlayAudio("sfx_receive_coin");
                }
            }
        }

        #endregion

        #region Delegates/Behaviours

		private void OnShowTooltip(GameObject tooltipTarget)
		{
			// The array alternates keys and localization ids for the header and the body.
			Core.PropertyContainer container = new Core.PropertyContainer(new object[] { "header_loc_id", "soft-currency", "body_loc_id", "soft-currency-tooltip-body" });
			TooltipManager.ShowTooltip(TooltipManager.TooltipType.HEADER_BODY, TooltipManager.TooltipShowSide.BOTTOM, transform, container);
		}
        
        public void PrepareToReceiveDoober(){ }

        public void PlayHitReact()
        {
            currencyAnimation.Play(onHitAnimation);
        }

        /// <summary>
        /// Runs for every currency change in the model. The direct cast throws if the event ever
        /// carries another context type, and only soft-currency drops animate.
        /// </summary>
        private void PlayerCurrencyChanged(IDeltaContext deltaContext)
        {
            CurrencyDeltaContext cdc = (CurrencyDeltaContext) deltaContext;

            // Spending currency.
            if (deltaContext.DeltaValue < 0 && cdc.CurrencyType == "soft")
            {
                PlayCurrencySpend();
            }
        }

        public void PlayCurrencySpend()
        {
            currencyAnimation.Play(onSpendAnimation);
        }
		#endregion
	}
}
