using Core.AssetManager;
using Kitty.GameStates;
using Kitty.GameStates.World;
using Kitty.Managers;
using UnityEngine;

namespace Kitty
{
	/// <summary>
	/// The scene's start object: makes the asset manager and the state controller and asks for "Landing".
	/// </summary>
	public class KittyMain : MonoBehaviour
	{
		void Awake()
		{
			KittyGameStateController.RegisterState("Landing", () => new LandingState());
			KittyGameStateController.RegisterState("World", () => new WorldState());
			KittyGameStateController.RegisterState("Visit", () => new Kitty.GameStates.Visit.VisitState());
			new GameObject("WorldContainer");
			AssetManager.Create(new SimulatedRemoteAssetLoader(), () => KittyGameStateController.Instance.ChangeState("Landing"));
		}

		void Update()
		{
			if (gs.GS.Api != null)
			{
				gs.GS.Api.Update();
			}
		}
	}
}
