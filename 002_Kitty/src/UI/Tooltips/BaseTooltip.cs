using Core;
using UnityEngine;

namespace Kitty.UI.Tooltips
{
	/// <summary>
	/// Base of the tooltip views: Show hands the tooltip its data, which it validates and caches
	/// before it appears; invalid data keeps it hidden.
	/// </summary>
	public class BaseTooltip : MonoBehaviour
	{
		protected PropertyContainer data;

		public bool Show(PropertyContainer data)
		{
			this.data = data;
			if (!ValidateAndCacheData())
			{
				Hide();
				return false;
			}
			Preshow();
			gameObject.SetActive(true);
			return true;
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public virtual void Preshow()
		{
		}

		protected virtual bool ValidateAndCacheData()
		{
			return data != null;
		}
	}
}
