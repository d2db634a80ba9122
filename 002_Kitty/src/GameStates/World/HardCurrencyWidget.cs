/*
 * Shows the player's premium currency balance as a tweening number and acts as a landing point for
 * doobers. Init wires up the tooltip and subscribes to the player model's currency-change event,
 * and Dispose undoes both, so the two must be called as a pair. SetValue snaps the display to an
 * absolute balance and drops any pending deltas. A delta queued through EnqueueDelta moves the
 * tweened target only when that context raises Applied, and a gain also plays a sound. Separately,
 * any premium drop reported by the model plays the spend animation.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Kitty.Managers;
using Kitty.DataModel;
using Kitty.UI.Tooltips;
using Kitty.Localization;
using Kitty.GameStates.WorldViewer.UI;

namespace Kitty.GameStates.World
{
    public class HardCurrencyWidget : MonoBehaviour, IDisposable, IDooberReceiver
	{
	#region UI Variables

		[Header("UI Variables"), Tooltip("Fixed time tweening widget.")]
		[SerializeField] private FixedTimeTweeningTextWidget fixedTimeTweeningTextWidget = null;
        [Tooltip("Destination for doobers.")]
        [SerializeField] private Transform dooberDestination = null;
        [Tooltip("Tooltip reciever.")]
		[SerializeField] private TooltipReceiver tooltipReceiver = null;
		[Tooltip("Currency animation.")]
		[SerializeField] private Animation currencyAnimation = null;
		
	#endregion

        /// <summary>
        /// Contexts waiting for their Applied event. Whether a context is still in this list
        /// decides if its Applied event still changes the display.
        /// </summary>
        private LinkedList<CurrencyDeltaContext> queuedDeltas = new LinkedList<CurrencyDeltaContext>();

        [SerializeField] private string onHitAnimation = "HudXPDooberHit";
        [SerializeField] private string onSpendAnimation = "HUDCurrencySpend";

        // IDooberReceiver.
        public Transform DooberDestination
        {
            get { return dooberDestination; }
        }

        #region Initialization

        /// <summary>
        /// Each call adds another subscription, so calling Init twice makes PlayerCurrencyChanged
        /// run twice per change until Dispose runs twice.
        /// </summary>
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

        public void SetValue(uint currency)
        {
            // Clearing first means contexts queued before this snap no longer shift the displayed
            // value when their Applied event fires later.
            queuedDeltas.Clear();
            fixedTimeTweeningTextWidget.CurrentValue = currency;
        }

        #endregion
        
        #region Delta Queueing

        public void EnqueueDelta(CurrencyDeltaContext context)
        {
            // The handler detaches itself on the first Applied event, so each context is expected
            // to be applied once.
            context.Applied += OnCurrencyDeltaContextApplied;
            queuedDeltas.AddLast(context);
        }

        private void OnCurrencyDeltaContextApplied(object sender, EventArgs e)
        {
            CurrencyDeltaContext context = (CurrencyDeltaContext) sender;
            context.Applied -= OnCurrencyDeltaContextApplied;
            // A context removed by SetValue still unsubscribes above but adds nothing here.
            if (queuedDeltas.Contains(context))
            {
                queuedDeltas.Remove(context);
                // A drop in the balance gives a negative delta, e.g. 5 - 8 = -3.
                fixedTimeTweeningTextWidget.DesiredValue += context.NewValue - context.OldValue;

                // Receiving currency.
                if (context.NewValue > context.OldValue)
                {
                    AudioManager.PlayAudio("sfx_collect_gems");
                }
            }
        }

        #endregion

        #region Delegates/Behaviours

		private void OnShowTooltip(GameObject tooltipTarget)
		{
			// The array alternates keys and localization ids: the header uses one id and the body
			// uses the other.
			Core.PropertyContainer container = new Core.PropertyContainer(new object[] { "header_loc_id", "hard-currency", "body_loc_id", "premium-currency-tooltip-body" });
			TooltipManager.ShowTooltip(TooltipManager.TooltipType.HEADER_BODY, TooltipManager.TooltipShowSide.BOTTOM, transform, container);
		}
        
        /// <summary>
        /// IDooberReceiver member that needs no preparation here.
        /// </summary>
        public void PrepareToReceiveDoober(){ }

        public void PlayHitReact()
        {
            currencyAnimation.Play(onHitAnimation);
        }

        /// <summary>
        /// Runs for every currency change in the model, not only queued ones. The direct cast
        /// throws InvalidCastException if the event ever carries another IDeltaContext type, and
        /// non-premium currency types are ignored.
        /// </summary>
        private void PlayerCurrencyChanged(IDeltaContext deltaContext)
        {
            CurrencyDeltaContext cdc = (CurrencyDeltaContext) deltaContext;

            // Spending currency.
            if (deltaContext.DeltaValue < 0 && cdc.CurrencyType == "premium")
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
