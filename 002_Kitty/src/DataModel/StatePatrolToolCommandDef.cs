namespace Kitty.DataModel
{
	/// <summary>
	/// A state check of the state patrol tool, and where it runs.
	/// </summary>
	public class StatePatrolToolCommandDef
	{
		public enum RunLocations
		{
			BeforeWorldInit,
			AfterWorldInit
		}
	}
}
