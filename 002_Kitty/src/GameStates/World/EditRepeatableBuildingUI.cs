using System;
using Kitty.DataModel.Buildings;
using Kitty.UI;
using Kitty.Utils;
using TMPro;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// The panel shown while placing a repeatable placeable, one that can be placed many times: it names the
	/// building, and its done button hides it (running onComplete).
	/// </summary>
	public class EditRepeatableBuildingUI : BaseMenu
	{
		[SerializeField] private TextMeshPro titleLabel;

		private BuildingDef buildingDef;

		public void Init(Action onComplete, BuildingDef buildingDef)
		{
			this.buildingDef = buildingDef;
			base.Init(onComplete);
			titleLabel.text = LocalizationUtils.Get(buildingDef.DisplayNameId);
		}
	}
}
