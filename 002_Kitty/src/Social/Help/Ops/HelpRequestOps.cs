/*
 * Each class wraps one named server operation in a NamedAsyncOpTask. The class fixes the operation
 * name and builds the argument object from its constructor's parameters. Callers only construct an
 * op and run it as a task.
 */
using System.Collections.Generic;
using gs.data;
using Kitty.AsyncTasks;

namespace Kitty.Social.Help.Ops
{
	// The help-request ops; each op is named after its class without "Op". A null userId means the player.

	public class GetAllActiveHelpRequestsOp : NamedAsyncOpTask
	{
		/// <summary>
		/// Sends no arguments at all.
		/// </summary>
		public GetAllActiveHelpRequestsOp() : base("GetAllActiveHelpRequests", null)
		{
		}
	}

	public class GetUsersActiveHelpRequestsOp : NamedAsyncOpTask
	{
		/// <summary>
		/// A null userId sends no argument object at all, rather than an object holding a null
		/// userId.
		/// </summary>
		public GetUsersActiveHelpRequestsOp(string userId) : base("GetUsersActiveHelpRequests", userId == null ? null : Data.Obj("userId", userId))
		{
		}
	}

	public class GetUsersCompletedHelpRequestsOp : NamedAsyncOpTask
	{
		public GetUsersCompletedHelpRequestsOp(string userId) : base("GetUsersCompletedHelpRequests", userId == null ? null : Data.Obj("userId", userId))
		{
		}
	}

	public class CreateHelpRequestOp : NamedAsyncOpTask
	{
		/// <summary>
		/// The caller's dictionary is passed through unchanged as the argument object.
		/// </summary>
		public CreateHelpRequestOp(Dictionary<string, object> requestData) : base("CreateHelpRequest", requestData)
		{
		}
	}

	public class CompleteHelpRequestOp : NamedAsyncOpTask
	{
		/// <summary>
		/// Both ids are always sent here, even though the other user-scoped ops can omit userId.
		/// </summary>
		public CompleteHelpRequestOp(string userId, string requestId) : base("CompleteHelpRequest", Data.Obj("userId", userId, "requestId", requestId))
		{
		}
	}

	public class DeleteHelpRequestOp : NamedAsyncOpTask
	{
		public DeleteHelpRequestOp(string requestId) : base("DeleteHelpRequest", Data.Obj("requestId", requestId))
		{
		}
	}
}
