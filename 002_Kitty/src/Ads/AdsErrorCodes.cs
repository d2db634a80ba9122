namespace Kitty.Ads
{
	/// <summary>
	/// Codes of the AsyncTaskError an ad task fails with.
	/// </summary>
	public static class AdsErrorCodes
	{
		public const int UNSUPPORTED_AD_TYPE = 1;
		public const int INVALID_PLACEMENT = 2;
		public const int SHOW_FAILED = 3;
	}
}
