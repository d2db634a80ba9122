using System.Collections.Generic;
using Kitty.Managers;
using UnityEngine;

namespace Kitty.GameStates.Visit
{
	/// <summary>
	/// On the visit UI: the visited player's help requests the player can help with. The help button is shown
	/// while any is left and helps with the first.
	/// </summary>
	public class VisitHelpMenu : MonoBehaviour
	{
		[SerializeField]
		private GameObject helpButtonGO;

		public List<SocialHelpManager.SocialHelpRequestEntry> Requests { get; private set; }

		public void Show(List<SocialHelpManager.SocialHelpRequestEntry> requests)
		{
			Requests = requests;
			helpButtonGO.SetActive(Requests.Count > 0);
		}

		public void OnHelpClicked()
		{
			if (Requests == null || Requests.Count == 0)
			{
				return;
			}
			SocialHelpManager.SocialHelpRequestEntry request = Requests[0];
			Requests.RemoveAt(0);
			helpButtonGO.SetActive(Requests.Count > 0);
			SocialHelpManager.CompleteRequest(request.UserId, request.RequestId);
		}
	}
}
