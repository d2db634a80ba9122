using System;
using System.Collections.Generic;
using Core.AsyncTasks;
using gs;
using gs.data;

namespace Kitty.AsyncTasks
{
	/// <summary>
	/// Runs one named server operation. A reply holding "error" (or no reply) fails with
	/// MapErrorCode's error; any other reply succeeds. The events fire before the task completes.
	/// </summary>
	public class NamedAsyncOpTask : AsyncTask
	{
		public event Action<IDictionary<string, object>> OperationSucceeded = delegate { };
		public event Action<APIError> OperationFailed = delegate { };

		private string op;
		private IDictionary<string, object> data;

		public NamedAsyncOpTask(string op, IDictionary<string, object> data) : base(null)
		{
			this.op = op;
			this.data = data;
		}

		public override void StartTask()
		{
			GS.Api.AsyncOp(op, data, OnReply);
		}

		private void OnReply(IDictionary<string, object> reply)
		{
			if (reply == null || reply.ContainsKey("error"))
			{
				Fail(MapErrorCode(reply));
			}
			else
			{
				Succeed(reply);
			}
		}

		protected virtual APIError MapErrorCode(object errorData)
		{
			return new APIError(Data.Opt<string>(errorData, "msg"));
		}

		protected void Succeed(IDictionary<string, object> reply)
		{
			OperationSucceeded(reply);
			Complete();
		}

		protected void Fail(APIError error)
		{
			OperationFailed(error);
			Error();
		}
	}
}
