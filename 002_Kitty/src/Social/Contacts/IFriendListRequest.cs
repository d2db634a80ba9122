/*
 * An async task whose result is the friend contacts, or an API error.
 */
using System.Collections.Generic;
using Core.AsyncTasks;
using gs;

namespace Kitty.Social.Contacts
{
	public interface IFriendListRequest : IAsyncTask
	{
		ICollection<Contact> Friends { get; }

		APIError ErrorResult { get; }
	}
}
