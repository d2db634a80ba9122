using System;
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

		private IDictionary<string, object> account;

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
			account = Data.Get<IDictionary<string, object>>(KittyDataManager.State, ACCOUNT_KEY);
			Level = Data.Opt(account, "level", 1);
			Xp = Data.Opt(account, "xp", 0L);
			AccountXpCurve = new XPCurveDef(Data.Get<IList<object>>(KittyDataManager.Config, "xpcurve"));
			// The first session of an account is its install.
			int sessions = Data.Opt(account, "sessions", 0);
			IsInstall = sessions == 0;
			Data.Set(account, "sessions", sessions + 1);
			CoinCapacity = Data.Opt(account, "coincapacity", 0);
			GoodsStorageCapacity = Data.Opt(account, "goodsstoragecapacity", 0);
			BuildingMaterialsStorageCapacity = Data.Opt(account, "buildingmaterialsstoragecapacity", 0);
		}

		public int Level { get; private set; }

		public long Xp { get; private set; }

		public XPCurveDef AccountXpCurve { get; private set; }

		public int MaxLevel
		{
			get { return AccountXpCurve.MaxLevel; }
		}

		public bool IsInstall { get; private set; }

		/// <summary>Capacities (state "account": coincapacity, goodsstoragecapacity, buildingmaterialsstoragecapacity).</summary>
		public int CoinCapacity { get; private set; }
		public int GoodsStorageCapacity { get; private set; }
		public int BuildingMaterialsStorageCapacity { get; private set; }

		/// <summary>Raised when a change is made, before it is shown (Apply).</summary>
		public event Action<XpDeltaContext> XpChangedEvent = delegate { };
		public event Action<CurrencyDeltaContext> CurrencyChangedEvent = delegate { };
		public event Action<int> SoftCurrencyCapacityChangedEvent = delegate { };
		public event Action<int> GoodsStorageCapacityChangedEvent = delegate { };
		public event Action<int> BuildingMaterialsStorageCapacityChangedEvent = delegate { };

		/// <summary>
		/// Reads the capacities again from the account state and raises the events of those that changed.
		/// </summary>
		public void UpdateAttributes()
		{
			int coins = Data.Opt(account, "coincapacity", 0);
			int goods = Data.Opt(account, "goodsstoragecapacity", 0);
			int materials = Data.Opt(account, "buildingmaterialsstoragecapacity", 0);
			if (coins != CoinCapacity)
			{
				CoinCapacity = coins;
				SoftCurrencyCapacityChangedEvent(coins);
			}
			if (goods != GoodsStorageCapacity)
			{
				GoodsStorageCapacity = goods;
				GoodsStorageCapacityChangedEvent(goods);
			}
			if (materials != BuildingMaterialsStorageCapacity)
			{
				BuildingMaterialsStorageCapacity = materials;
				BuildingMaterialsStorageCapacityChangedEvent(materials);
			}
		}

		/// <summary>
		/// The balance of a currency (state "account.currencies"); the bucket is not kept apart, so every
		/// bucket reads the total.
		/// </summary>
		public int CurrencyBalance(string currencyId, string bucket = null)
		{
			return Data.Opt(account, "currencies." + currencyId, 0);
		}

		public CurrencyDeltaContext CurrencyAdd(string currencyId, int amount, string source)
		{
			int balance = CurrencyBalance(currencyId);
			Data.Set(account, "currencies." + currencyId, balance + amount);
			CurrencyDeltaContext context = new CurrencyDeltaContext(currencyId, balance, balance + amount);
			CurrencyChangedEvent(context);
			return context;
		}

		/// <summary>The tracking record (analytics) is not kept.</summary>
		public CurrencyDeltaContext CurrencyConsume(string currencyId, int amount, object tracking = null)
		{
			return CurrencyAdd(currencyId, -amount, null);
		}

		/// <summary>Whether spending gems asks first (state "account.confirmgemspend").</summary>
		public bool ConfirmGemSpend
		{
			get { return Data.Get<bool>(account, "confirmgemspend"); }
			set { Data.Set(account, "confirmgemspend", value); }
		}

		/// <summary>XP is capped at the curve's last value; the level follows the XP.</summary>
		public XpDeltaContext XpAdd(long amount)
		{
			long oldXp = Xp;
			Xp = Math.Min(Xp + amount, AccountXpCurve.MaxXp);
			Level = AccountXpCurve.GetLevelEntry(Xp).Level;
			Data.Set(account, "xp", Xp);
			Data.Set(account, "level", Level);
			XpDeltaContext context = new XpDeltaContext(oldXp, Xp, AccountXpCurve);
			XpChangedEvent(context);
			return context;
		}

		/// <summary>A player who has bought with real money (state "account.spender").</summary>
		public bool IsSpender
		{
			get { return Data.Opt(account, "spender", false); }
		}

		/// <summary>Called after each in-app purchase is granted: the player is a spender from then on.</summary>
		public void OnIAPSuccess()
		{
			Data.Set(account, "spender", true);
		}
	}
}
