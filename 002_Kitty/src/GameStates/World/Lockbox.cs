using System;
using Kitty.DataModel;
using Kitty.GameStates.WorldViewer.UI.Lockboxes;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// A chest in the world, on each chest quality's prefab (with the collider a tap hits). A tap asks the player to
	/// pay its gem cost; once paid, the reveal menu gives its loot, and Opened is raised when that menu has closed.
	/// </summary>
	public class Lockbox : MonoBehaviour
	{
		public LockboxDef Def { get; private set; }

		public event Action<Lockbox> Opened = delegate { };

		public void Init(LockboxDef def)
		{
			Def = def;
		}

		public void OnTapped()
		{
			LockboxConfirmationPopup.Display(Def.PremiumCost, Def.Id, accepted =>
			{
				if (accepted)
				{
					WorldUI.Instance.ShowLockboxRevealMenu(Def.Id, OnRevealed, AnalyticsConsts.Categories.LOCK_BOX, AnalyticsConsts.Actions.COLLECT, Def.Id);
				}
			});
		}

		private void OnRevealed()
		{
			WorldUI.Instance.HideLockboxRevealMenu();
			Opened(this);
		}
	}
}
