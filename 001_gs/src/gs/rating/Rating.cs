using System;
using System.Collections.Generic;

namespace gs.rating
{
	/// <summary>
	/// Both calls answer through separate success and failure callbacks, and failure receives a
	/// string in each. Vote's success callback takes no argument, so it carries no server data.
	/// </summary>
	public interface Rating {
		/// <summary>
		/// Sends a vote to the server. Storyline will automatically queue the votes locally
		/// in case of network failure. It will be sent when a connection is restored by the SDK.
		/// </summary>
		/// <param name="vote">The rating type, votes up or down, and story id as defined in the server</param>
		/// <param name="successCallback">Success callback. Return null if there was no network error. It does not guarantee success of the request</param>
		/// <param name="failureCallback">Failure callback. Return null if there was no network error.</param>
		void Vote(RatingVote vote, Action successCallback, Action<string> failureCallback);

		/// <summary>
		/// Get all votes made for the provided story ids
		/// </summary>
		/// <param name="storyIds">A list of story IDs to retrieve votes for</param>
		/// <param name="successCallback">Success callback. Array of objects retrieved from server. Contains voteType and storyId for the provided storyId.</param>
		/// <param name="failureCallback">Failure callback.</param>
		void GetVotes(List<String> storyIds, Action<List<Object>> successCallback, Action<String> failureCallback);
	}
}
