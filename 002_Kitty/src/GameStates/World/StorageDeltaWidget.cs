/*
 * Shows a storage's count against its capacity, updating the count as queued item deltas report
 * that they were applied. UpdateState sets absolute values, while EnqueueDelta adds pending
 * changes that count only once their Applied event fires, so the label can lag behind the model
 * until then.
 */
using System;
using System.Collections.Generic;
using Kitty.DataModel;
using Kitty.GameStates.WorldViewer.UI;
using Kitty.Utils;
using TMPro;
using UnityEngine;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// A storage's fill ("n-of-m"); queued item deltas count once their context is applied.
	/// </summary>
	public class StorageDeltaWidget : MonoBehaviour, IDooberReceiver
	{
		[SerializeField] private TextMeshPro label = null;
		[SerializeField] private Transform dooberDestination = null;

		private string storageType;
		private long count;
		private int capacity;
		/// <summary>
		/// Subscribed deltas awaiting Applied; a delta counts only while it is still in this list.
		/// </summary>
		private readonly List<ItemDeltaContext> queuedDeltas = new List<ItemDeltaContext>();

		public Transform DooberDestination
		{
			get { return dooberDestination; }
		}

		public void Init(string storageType)
		{
			this.storageType = storageType;
		}

		public void EnqueueDelta(ItemDeltaContext context)
		{
			context.Applied += OnDeltaApplied;
			queuedDeltas.Add(context);
		}

		/// <summary>A hard set; pending deltas are dropped, as the count already holds them.</summary>
		public void UpdateState(int count, int capacity)
		{
			// Handlers on the dropped contexts stay attached, but OnDeltaApplied finds them
			// missing from the list and ignores them.
			queuedDeltas.Clear();
			this.count = count;
			this.capacity = capacity;
			Refresh();
		}

		public void Show(bool showWarningFullAnim)
		{
			gameObject.SetActive(true);
		}

		public void PrepareToReceiveDoober()
		{
		}

		public void PlayHitReact()
		{
		}

		public void Dispose()
		{
			foreach (ItemDeltaContext context in queuedDeltas)
			{
				context.Applied -= OnDeltaApplied;
			}
			queuedDeltas.Clear();
		}

		private void OnDeltaApplied(object sender, EventArgs e)
		{
			ItemDeltaContext context = (ItemDeltaContext)sender;
			context.Applied -= OnDeltaApplied;
			if (queuedDeltas.Remove(context))
			{
				// For example, count 5 of capacity 20 with a queued delta of 3 shows 8 of 20 once
				// that delta is applied.
				count += context.DeltaValue;
				Refresh();
			}
		}

		private void Refresh()
		{
			label.text = LocalizationUtils.Get("n-of-m", new Dictionary<string, string>
			{
				{ "{NUMERATOR}", count.ToString() },
				{ "{DENOMINATOR}", capacity.ToString() }
			});
		}
	}
}
