using System.Collections.Generic;
using gs.data;
using Kitty.Managers;

namespace Kitty.DataModel
{
	/// <summary>
	/// The player's account (state "account"); Init reads it again.
	/// </summary>
	public class PlayerModel
	{
		private const string ACCOUNT_KEY = "account";

		private static PlayerModel instance;

		public static PlayerModel Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayerModel();
				}
				return instance;
			}
		}

		public static bool HasInstance
		{
			get { return instance != null; }
		}

		public void Init()
		{
			IDictionary<string, object> account = Data.Get<IDictionary<string, object>>(KittyDataManager.State, ACCOUNT_KEY);
			Level = Data.Opt(account, "level", 1);
			Xp = Data.Opt(account, "xp", 0L);
		}

		public int Level { get; private set; }

		public long Xp { get; private set; }
	}
}
