namespace Kitty.Utils
{
	/// <summary>
	/// Facts about the running game: how many loads failed in a row.
	/// </summary>
	public class Environment
	{
		private static Environment instance;

		public static Environment Instance
		{
			get { return instance ?? (instance = new Environment()); }
		}

		public int FailedLoadCount { get; set; }

		public void ResetFailedLoadCount()
		{
			FailedLoadCount = 0;
		}
	}
}
