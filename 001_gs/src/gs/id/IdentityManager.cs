/*
 * Declares the account and display-profile contract. Read-only properties expose the current
 * display name, image, data, connection flag and user id, and the methods perform account actions.
 * None of the methods returns a value: each reports through a success callback with a string-keyed
 * dictionary or a failure callback with an APIError.
 */
using System;
using System.Collections.Generic;

namespace gs.id
{
	public interface IdentityManager
	{
		// Properties
		String DisplayName { get; }
		String DisplayImage { get; }
		IDictionary<String, Object> DisplayData { get; }
		Boolean Connected { get; } 
		String UserId {get;}

		// functions
		void ChangeDisplayName(String name, Action<IDictionary<String, Object>> success, Action<APIError> failure);
		void ChangeDisplayImage(String url, Action<IDictionary<String, Object>> success, Action<APIError> failure);
		void ChangeDisplayData(IDictionary<String, Object> data, Action<IDictionary<String, Object>> success, Action<APIError> failure);
		void Verify(String userId, Action<IDictionary<String, Object>> success, Action<APIError> failure);
		/// <summary>
		/// Create and Login take a user id and a password. Validate takes a code, and
		/// ValidatePassword takes a code together with a password.
		/// </summary>
		void Create(String userId, String password, Action<IDictionary<String, Object>> success, Action<APIError> failure);
		void Validate(String code, Action<IDictionary<String, Object>> success, Action<APIError> failure);
		void Login(String userId, String password, Action<IDictionary<String, Object>> success, Action<APIError> failure);
		void Logout(Action<IDictionary<String, Object>> success, Action<APIError> failure);
		void ResetPassword(String userId, Action<IDictionary<String, Object>> success, Action<APIError> failure);
		void ValidatePassword(String code, String password, Action<IDictionary<String, Object>> success, Action<APIError> failure);
		void GetFriends(Action<IDictionary<String, Object>> success, Action<APIError> failure);
		void GetDisplayInfo(IDictionary<String, Object> ids, Action<IDictionary<String, Object>> success, Action<APIError> failure);
	}
}
