namespace Kitty.DataModel.Buildings
{
	/// <summary>
	/// A placed building's live data: its building id and what it is doing.
	/// </summary>
	public class BaseBuildingModel
	{
		public enum BuildingStates
		{
			Idling,
			Constructing
		}

		public string Id { get; set; }
		public BuildingStates BuildingState { get; set; }
	}
}
