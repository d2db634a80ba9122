/*
 * Runs an Android rating flow. It shows a yes/no alert; "yes" opens the platform review prompt,
 * while "no" or a dismissal ends the flow. Each popup shown and each answer is logged to
 * analytics, and `source` tags the show events. The callback passed in is run once the flow ends.
 * Call BeginReviewFlow once per instance. Dispose clears the callback and removes the alert
 * handlers, so a late alert event cannot reach this object.
 */
using System;
using Kitty.Analytics;
using Kitty.Managers;
using Kitty.Utils;
using Prime31;

namespace Kitty.Poll
{
	public class AppReviewCoordinator
	{
		private const string RATE_GAME_POPUP_CD = "Rate game";
		private const string RATE_GAME_VISIT_POPUP_CD = "Rate game visit";
		private const string RATE_GAME_FEEDBACK_POPUP_CD = "Rate game feedback";
		private const string ENJOY_CTA_HEADER = "enjoy-cta-header";
		private const string ENJOY_CTA_YES = "enjoy-cta-yes";
		private const string ENJOY_CTA_NO = "enjoy-cta-no";
		private const string REVIEW_ASK_HEADER = "review-ask-header";
		private const string REVIEW_ASK_BODY = "review-ask-body";
		private const string BAD_FEEDBACK_HEADER = "bad_feedback-header";
		private const string BAD_FEEDBACK_BODY = "bad_feedback-body";
		private const string BAD_FEEDBACK_PLACEHOLDER = "bad_feedback-placeholder";
		private const string BAD_FEEDBACK_YES = "bad_feedback-yes";
		private const string BAD_FEEDBACK_NO = "bad_feedback-no";

		private string source;
		private Action onComplete;
		/// <summary>
		/// The click event reports only the button's text, so the localized yes text is stored here
		/// and compared against it when a button is clicked.
		/// </summary>
		private string currentAlertYesText;

		public AppReviewCoordinator(string source, Action onCompelte)
		{
			this.source = source;
			this.onComplete = onCompelte;
		}

		/// <summary>
		/// Clears the callback and unhooks the alert handlers, so a later alert is not answered here.
		/// </summary>
		public void Dispose()
		{
			onComplete = null;
			UnhookAlert();
		}

		public void BeginReviewFlow()
		{
			ShowEnjoyCTA();
		}

		private void ShowEnjoyCTA()
		{
			AnalyticsManager.TrackEvent(new AppPopupShowedTracking(RATE_GAME_POPUP_CD, source));

			// The yes text is stored before the alert opens, so a click can never be compared with
			// the text of an earlier alert.
			currentAlertYesText = LocalizationUtils.Get(ENJOY_CTA_YES);
			EtceteraAndroid.showAlert(LocalizationUtils.Get(ENJOY_CTA_HEADER), null, currentAlertYesText, LocalizationUtils.Get(ENJOY_CTA_NO));

			// Handlers are added after the alert is shown and removed on the first click or on a
			// dismissal, so each alert is answered once.
			EtceteraAndroidManager.alertButtonClickedEvent += OnEnjoyCTAButtonClicked;
			EtceteraAndroidManager.alertCancelledEvent += OnEnjoyCTACancelled;
		}

		// Each alert is answered once: its click or its dismissal unhooks both handlers.
		private void UnhookAlert()
		{
			EtceteraAndroidManager.alertButtonClickedEvent -= OnEnjoyCTAButtonClicked;
			EtceteraAndroidManager.alertCancelledEvent -= OnEnjoyCTACancelled;
		}

		void OnEnjoyCTACancelled()
		{
			UnhookAlert();

			// A dismissal logs no click event, unlike either button, and simply ends the flow.
			if (onComplete != null)
			{
				onComplete();
			}
		}

		void OnEnjoyCTAButtonClicked(string buttonText)
		{
			UnhookAlert();

			// Any button whose text differs from the stored yes text is treated as "no".
			if (buttonText == currentAlertYesText)
			{
				AnalyticsManager.TrackEvent(new AppPopupClickedTracking(RATE_GAME_POPUP_CD, "yes"));

				ShowAppstoreReviewPrompt();
			}
			else
			{
				AnalyticsManager.TrackEvent(new AppPopupClickedTracking(RATE_GAME_POPUP_CD, "no"));

				if (onComplete != null)
				{
					onComplete();
				}
			}
		}

		private void ShowAppstoreReviewPrompt()
		{
			AnalyticsManager.TrackEvent(new AppPopupShowedTracking(RATE_GAME_VISIT_POPUP_CD, source));

			// The review prompt is opened, and the flow completes right away; completion does not
			// wait for the user to answer the review prompt.
			EtceteraAndroid.askForReviewNow(LocalizationUtils.Get(REVIEW_ASK_HEADER), LocalizationUtils.Get(REVIEW_ASK_BODY), false);

			if (onComplete != null)
			{
				onComplete();
			}
		}

		/// <summary>
		/// Shows a text prompt for feedback and logs its show event; entering text logs "yes" and
		/// cancelling logs "no", and both end the flow.
		/// </summary>
		private void ShowNegativeFeedbackPrompt()
		{
			AnalyticsManager.TrackEvent(new AppPopupShowedTracking(RATE_GAME_FEEDBACK_POPUP_CD, source));

			EtceteraAndroid.showAlertPrompt(LocalizationUtils.Get(BAD_FEEDBACK_HEADER), LocalizationUtils.Get(BAD_FEEDBACK_BODY), string.Empty, string.Empty, LocalizationUtils.Get(BAD_FEEDBACK_YES), LocalizationUtils.Get(BAD_FEEDBACK_NO));

			EtceteraAndroidManager.promptFinishedWithTextEvent += OnNegativeFeedbackEntered;
			EtceteraAndroidManager.promptCancelledEvent += OnNegativeFeedbackCancelled;
		}

		private void OnNegativeFeedbackEntered(string feedback)
		{
			AnalyticsManager.TrackEvent(new AppPopupClickedTracking(RATE_GAME_FEEDBACK_POPUP_CD, "yes"));

			EtceteraAndroidManager.promptFinishedWithTextEvent -= OnNegativeFeedbackEntered;

			if (onComplete != null)
			{
				onComplete();
			}
		}

		private void OnNegativeFeedbackCancelled()
		{
			AnalyticsManager.TrackEvent(new AppPopupClickedTracking(RATE_GAME_FEEDBACK_POPUP_CD, "no"));

			EtceteraAndroidManager.promptCancelledEvent -= OnNegativeFeedbackCancelled;

			if (onComplete != null)
			{
				onComplete();
			}
		}
	}
}
