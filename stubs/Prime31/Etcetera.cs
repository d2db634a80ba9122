// Stand-in for the Prime31 Etcetera Android plug-in: not on Android, so the native dialogs never open and the events never fire by themselves.
using System;

namespace Prime31
{
	public class EtceteraAndroid
	{
		public static void showAlert(string title, string message, string positiveButton, string negativeButton)
		{
		}

		public static void askForReviewNow(string title, string message, bool isDebug)
		{
		}

		public static void showAlertPrompt(string title, string message, string promptHint, string promptText, string positiveButton, string negativeButton)
		{
		}
	}

	public class EtceteraAndroidManager
	{
		public static event Action<string> alertButtonClickedEvent;
		public static event Action<string> promptFinishedWithTextEvent;
		public static event Action promptCancelledEvent;
		public static event Action alertCancelledEvent;

		// What the native side sends when the player taps an alert button (here: a test, as the player).
		public static void alertButtonClicked(string buttonText)
		{
			if (alertButtonClickedEvent != null)
			{
				alertButtonClickedEvent(buttonText);
			}
		}

		// What the native side sends when the player dismisses an alert by the back button or a tap outside it.
		public static void alertCancelled()
		{
			if (alertCancelledEvent != null)
			{
				alertCancelledEvent();
			}
		}
	}
}
