/*
 * Declares player-versus-player event access and the PvpErrorCode values that name the server's
 * failure strings.
 */
using System;
using System.Collections.Generic;

namespace gs.pvp 
{
	/// <summary>
	/// Error code from PvP. It is a value, receivd from server, of failure string.
	/// </summary>
	public enum PvpErrorCode {
		/// <summary>
		/// UNKNOWN is zero, so a default-initialized PvpErrorCode reads as UNKNOWN.
		/// </summary>
		UNKNOWN	= 0,
		EVENT_NOT_OVER,
		EVENT_OVER,
		EXCEEDED_MAX_GROUP_SIZE,
		GROUP_ASSIGNMENT_OVER,
		INVALID_EVENT,
		MAX_RETRIES_REACHED,
		REWARD_ALREADY_CALCULATED,
		REWARD_TIME_NOT_REACHED,
		USER_ALREADY_IN_GROUP,
		USER_NOT_IN_GROUP
	}

	public interface PVPEventManager {
		event EventHandler OnUserIdChange;
		string UserId { get; }
		/// <summary>
		/// getEvents, getGroup and updateScore each return a dictionary and also take success and
		/// failure callbacks, while claimReward returns nothing.
		/// </summary>
		IDictionary<string, object> getEvents(Action<IDictionary<string,object>> success, Action<APIError> failure);
		IDictionary<string, object> getGroup(string eventId, Action<IDictionary<string,object>> success, Action<APIError> failure);
		IDictionary<string, object> updateScore(string eventId, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void claimReward(string eventId, Action<IDictionary<string,object>> success, Action<APIError> failure);
	}
}
