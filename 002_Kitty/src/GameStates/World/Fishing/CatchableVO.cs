namespace Kitty.GameStates.World.Fishing
{
	/// <summary>
	/// What is known of one fish spot: the fish id once revealed or caught, and the catch result.
	/// </summary>
	public class CatchableVO
	{
		public string FishId { get; set; }

		public bool GreatCatch { get; set; }

		public int FishAmount { get; set; }

		public bool Caught { get; set; }

		public CatchableVO()
		{
		}

		public CatchableVO(string fishId, bool greatCatch, int fishAmount, bool caught)
		{
			FishId = fishId;
			GreatCatch = greatCatch;
			FishAmount = fishAmount;
			Caught = caught;
		}

		public void Dispose()
		{
			FishId = null;
		}
	}
}
