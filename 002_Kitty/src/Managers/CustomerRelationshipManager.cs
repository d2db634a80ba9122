namespace Kitty.Managers
{
	/// <summary>
	/// The game side of CRM offers (which badge and popup an event shows).
	/// </summary>
	public static class CustomerRelationshipManager
	{
		/// <summary>
		/// Nothing is held yet: the CRM check comes with the purchases issue.
		/// </summary>
		public static void Dispose()
		{
		}
	}
}
