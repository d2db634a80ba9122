using Kitty.UI;
using UnityEngine;

namespace Kitty.GameStates.WorldViewer.UI
{
	/// <summary>
	/// Tells the player why an action cannot be done: the info's floating text at its UI position, shown for
	/// displaySeconds.
	/// </summary>
	public class InvalidActionManager : MonoBehaviour
	{
		[SerializeField] private UILabel floatingText;
		[SerializeField] private float displaySeconds = 2f;

		// Seconds left to show the text.
		private float secondsLeft;

		void Awake()
		{
			floatingText.gameObject.SetActive(false);
		}

		public void ShowInvalidAction(InvalidActionParams info)
		{
			floatingText.text = info.FloatingText;
			floatingText.transform.position = info.UIPosition;
			floatingText.gameObject.SetActive(true);
			secondsLeft = displaySeconds;
		}

		void Update()
		{
			if (secondsLeft > 0f)
			{
				secondsLeft -= Time.deltaTime;
				if (secondsLeft <= 0f)
				{
					floatingText.gameObject.SetActive(false);
				}
			}
		}
	}
}
