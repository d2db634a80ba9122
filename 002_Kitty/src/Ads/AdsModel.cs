/*
 * Wraps the saved ads state and hands out one RewardedVideoPlacementModel per placement id. Each
 * model is built on first request from that placement's dictionary and cached, so later calls
 * return the same instance. Dispose disposes every cached model and drops the state.
 */
using System;
using System.Collections.Generic;
using gs.data;

namespace Kitty.Ads
{
	/// <summary>
	/// State "ads": one dictionary per placement under "placements". Pending rewards are kept for
	/// the session only.
	/// </summary>
	public class AdsModel : IDisposable
	{
		private IDictionary<string, object> state;

		private readonly Dictionary<string, RewardedVideoPlacementModel> placements = new Dictionary<string, RewardedVideoPlacementModel>();

		public IList<AdReward> PendingRewards { get; private set; }

		public AdsModel(IDictionary<string, object> adsState)
		{
			state = adsState;
			PendingRewards = new List<AdReward>();
		}

		public RewardedVideoPlacementModel GetRewardedVideoPlacement(string placementId)
		{
			RewardedVideoPlacementModel model;
			if (!placements.TryGetValue(placementId, out model))
			{
				// A missing "placements" entry or placement entry falls back to an empty
				// dictionary, so an unknown id still gets a model.
				IDictionary<string, object> all = Data.GetOSD<IDictionary<string, object>>(state, "placements", new Dictionary<string, object>());
				model = new RewardedVideoPlacementModel(Data.GetOSD<IDictionary<string, object>>(all, placementId, new Dictionary<string, object>()));
				placements.Add(placementId, model);
			}
			return model;
		}

		public void Dispose()
		{
			foreach (RewardedVideoPlacementModel model in placements.Values)
			{
				model.Dispose();
			}
			placements.Clear();
			// After Dispose, PendingRewards and state are null, and a later lookup of an uncached
			// id would pass a null state to Data.GetOSD.
			PendingRewards = null;
			state = null;
		}
	}
}
