/*
 * Declares a clan view made of read-only metadata, player, pending and banned dictionaries, a
 * free-form data dictionary, and an OnChange event. Each mutating call takes a success callback
 * receiving a dictionary and a failure callback receiving an APIError, and returns void, so a
 * caller learns its outcome through those callbacks.
 */
using System;
using System.Collections.Generic;

namespace gs.clan {
	public interface Clan {
		event EventHandler<ClanEventArgs> OnChange;

		string id { get; }
		bool connected { get; }
		string createdBy { get; }
		long createdAt { get; }
		string updatedBy { get; }
		long updatedAt { get; }
		string displayName { get; }
		string displayImage { get; }
		string motto { get; }
		string description { get; }
		Visibility visibility { get; }
		JoinPermission joinPermission { get; }
		string language { get; }
		string country { get; }
		Region region { get; }
		IDictionary<string,object> players { get; }
		IDictionary<string,object> pending { get; }
		IDictionary<string,object> banned { get; }
		IDictionary<string,object> data { get; }

		void join(IDictionary<string,object> obj, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void leave(Action<IDictionary<string,object>> success, Action<APIError> failure);
		void accept(string id, IDictionary<string,object> obj, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void invite(string id, IDictionary<string,object> obj, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void uninvite(string id, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void decline(string id, Action<IDictionary<string,object>> success, Action<APIError> failure);
		/// <summary>
		/// promote and demote both take a target Rank; in Rank, Leader is 0 and Recruit is 4, so
		/// higher ranks carry lower numbers.
		/// </summary>
		void promote(string id, Rank rank, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void demote(string id, Rank rank, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void kick(string id, Action<IDictionary<string,object>> success, Action<APIError> failure);
		/// <summary>
		/// ban alone takes a long duration, together with an extra payload dictionary.
		/// </summary>
		void ban(string id, long duration, IDictionary<string,object> obj, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void unban(string id, Action<IDictionary<string,object>> success, Action<APIError> failure);
		/// <summary>
		/// update takes a target id plus a payload, unlike updateData and change, which take no id.
		/// </summary>
		void update(string id, IDictionary<string,object> obj, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void updateData(IDictionary<string,object> obj, Action<IDictionary<string,object>> success, Action<APIError> failure);
		/// <summary>
		/// change takes a whole dictionary, while changeName through changeRegion each take a
		/// single value.
		/// </summary>
		void change(IDictionary<string,object> obj, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void changeName(string name, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void changeImage(string image, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void changeMotto(string motto, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void changeDescription(string description, Action<IDictionary<string,object>> success, Action<APIError> failure);
		/// <summary>
		/// Visibility, JoinPermission and Region are the gs.clan enums, each with 0 as its first
		/// member: Private, Public and NotAssigned.
		/// </summary>
		void changeVisibility(Visibility visibility, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void changeJoinPermission(JoinPermission joinPermission, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void changeLanguage(string language, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void changeCountry(string country, Action<IDictionary<string,object>> success, Action<APIError> failure);
		void changeRegion(Region region, Action<IDictionary<string,object>> success, Action<APIError> failure);
	}
}
