/*
 * Describes changes to XP, currency and item counts as old and new values plus their difference,
 * DeltaValue = new − old. Apply fires Applied only the first time it is called, and later calls do
 * nothing.
 */
using System;

namespace Kitty.DataModel
{
	/// <summary>
	/// A change already made to the model; Apply raises Applied (once) when the change may be shown.
	/// </summary>
	public abstract class DeltaContext : IDeltaContext
	{
		private bool applied;

		protected DeltaContext(long deltaValue)
		{
			DeltaValue = deltaValue;
		}

		/// <summary>
		/// The empty default delegate means raising Applied never needs a null check.
		/// </summary>
		public event EventHandler Applied = delegate { };

		public long DeltaValue { get; private set; }

		public void Apply()
		{
			if (applied)
			{
				return;
			}
			applied = true;
			Applied(this, EventArgs.Empty);
		}
	}

	public class XpDeltaContext : DeltaContext
	{
		/// <summary>
		/// Example: oldXp 90 and newXp 130 give DeltaValue 40. The curve entries for both values
		/// are looked up once here, and DeltaLevel is the difference of their levels.
		/// </summary>
		public XpDeltaContext(long oldXp, long newXp, XPCurveDef curve) : base(newXp - oldXp)
		{
			OldXp = oldXp;
			NewXp = newXp;
			OldLevelCurve = curve.GetLevelEntry(oldXp);
			NewLevelCurve = curve.GetLevelEntry(newXp);
		}

		public long OldXp { get; private set; }
		public long NewXp { get; private set; }
		public XPCurveDef.XPCurveEntry OldLevelCurve { get; private set; }
		public XPCurveDef.XPCurveEntry NewLevelCurve { get; private set; }

		public int DeltaLevel
		{
			get { return NewLevelCurve.Level - OldLevelCurve.Level; }
		}
	}

	public class CurrencyDeltaContext : DeltaContext
	{
		/// <summary>
		/// Spending gives a negative DeltaValue: going from 500 to 320 gives −180.
		/// </summary>
		public CurrencyDeltaContext(string currencyType, long oldValue, long newValue) : base(newValue - oldValue)
		{
			CurrencyType = currencyType;
			OldValue = oldValue;
			NewValue = newValue;
		}

		public string CurrencyType { get; private set; }
		public long OldValue { get; private set; }
		public long NewValue { get; private set; }
	}

	public class ItemDeltaContext : DeltaContext
	{
		public ItemDeltaContext(string itemId, long oldCount, long newCount) : base(newCount - oldCount)
		{
			ItemId = itemId;
			OldCount = oldCount;
			NewCount = newCount;
		}

		public string ItemId { get; private set; }
		public long OldCount { get; private set; }
		public long NewCount { get; private set; }
	}
}
