using System.Linq;
using Core;
using Core.AssetManager;
using Kitty.GameStates.World.Buildings;
using Kitty.GameStates.World.Fishing;
using Kitty.Managers;
using UnityEngine;

namespace Kitty.GameStates.World.Actions
{
	/// <summary>
	/// The fishing mini-game: the pond model, the scene's 3D pond "FishingView3D" and the fishing
	/// HUD. Leaving the action takes all three down.
	/// </summary>
	public class FishingAction : BaseAction
	{
		public const string FISHING_VIEW_3D_NAME = "FishingView3D";

		private FishingController controller;

		private AssetLoadProxy loadProxy;

		public FishingRoot FishingView3D { get; private set; }

		public FishingUI FishingView2D { get; private set; }

		/// <summary>
		/// The pond's assets are loaded first; a failed load leaves fishing at once.
		/// </summary>
		public override void OnEnter()
		{
			base.OnEnter();
			BaseBuilding.Select(null);
			handlesInput = false;
			loadProxy = AssetManager.Instance.LoadAssetsAsync(FishingController.GetAllAssets(KittyDataManager.Config).ToList(), OnAssetsLoaded, (AssetLoadError error) => Complete());
		}

		/// <summary>
		/// The model comes first (it makes the chunks), then the pond views built from it, then the
		/// HUD, which reads the pond's camera.
		/// </summary>
		private void OnAssetsLoaded(AssetLoadProxy proxy)
		{
			controller = new FishingController();
			controller.Init(this);
			FishingView3D = GameObject.Find(FISHING_VIEW_3D_NAME).GetComponent<FishingRoot>();
			FishingView3D.Init(controller);
			FishingView2D = WorldUI.Instance.CreateGetFishingUI();
			FishingView2D.Init(this);
		}

		/// <summary>
		/// A boat move still running is finished first, so its completion (and the pond events it
		/// queued) does not run on a disposed pond or on the next visit.
		/// </summary>
		public override void OnExit()
		{
			if (FishingView3D != null)
			{
				foreach (Transform part in FishingView3D.GetComponentsInChildren<Transform>(true))
				{
					LeanTween.cancel(part.gameObject, true);
				}
			}
			if (FishingView2D != null)
			{
				WorldUI.Instance.DestroyFishingUI();
				FishingView2D = null;
			}
			if (FishingView3D != null)
			{
				FishingView3D.Dispose();
				FishingView3D = null;
			}
			controller = null;
			if (loadProxy != null)
			{
				AssetManager.Instance.UnloadAssets(loadProxy.LoadId);
				loadProxy = null;
			}
			base.OnExit();
		}

		/// <summary>
		/// The fishing HUD leaves on the back button itself; reporting it handled keeps the world's
		/// quit prompt away.
		/// </summary>
		public override bool HandleBackButton()
		{
			return true;
		}

		/// <summary>
		/// The world state swaps this action for the feeding one.
		/// </summary>
		public void OpenFeedingMenu()
		{
			WorldUI.Instance.DispatchEvent(WorldViewerUI.ON_MANAGE_FEEDING, new PropertyContainer());
		}
	}
}
