using UnityEngine;

namespace Kitty.GameStates.World.UI.Sales
{
	/// <summary>
	/// HUD badge of a CRM sale.
	/// </summary>
	public class CRMSaleBadge : MonoBehaviour
	{
		public void hide()
		{
			gameObject.SetActive(false);
		}

		public void Dispose()
		{
		}
	}
}
