using Core.AsyncTasks;
using Kitty.Ads;

namespace Kitty.Services
{
	/// <summary>
	/// The game's services. Ads is null until Init has run (after config and state are loaded).
	/// </summary>
	public static class KittyServices
	{
		public static IAdManager Ads { get; private set; }

		/// <summary>
		/// Creates the ads service and returns its start-up task for the caller to run.
		/// </summary>
		public static IAsyncTask Init()
		{
			Dispose();
			DefaultAdManager ads = new DefaultAdManager();
			Ads = ads;
			return ads.Init();
		}

		public static void Dispose()
		{
			if (Ads != null)
			{
				((DefaultAdManager)Ads).Dispose();
				Ads = null;
			}
		}
	}
}
