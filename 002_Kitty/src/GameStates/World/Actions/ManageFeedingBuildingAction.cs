using Kitty.GameStates.World.Buildings;
using Kitty.Managers;

namespace Kitty.GameStates.World.Actions
{
	/// <summary>
	/// Managing the feeding building: the data holds "building", "focusCameraOnBuilding" and, when
	/// given, "centerOnBuildingId". On entry the camera is centred on the feeding building when it is to focus
	/// on it, else on the building of the given id. The back button ends it.
	/// </summary>
	public class ManageFeedingBuildingAction : BaseAction
	{
		public ManageFeedingBuildingAction()
		{
		}

		public BaseBuilding Building { get; private set; }
		public bool FocusCameraOnBuilding { get; private set; }
		public string CenterOnBuildingId { get; private set; }

		public override void OnEnter()
		{
			base.OnEnter();
			Building = stateData.Get<BaseBuilding>("building");
			FocusCameraOnBuilding = stateData.Get<bool>("focusCameraOnBuilding");
			CenterOnBuildingId = stateData.Get<string>("centerOnBuildingId");
			BaseBuilding target = FocusCameraOnBuilding ? Building : BuildingManager.GetBuilding(CenterOnBuildingId);
			CameraManager.CenterOn(target.transform.position);
		}

		public override bool HandleBackButton()
		{
			Complete();
			return true;
		}
	}
}
