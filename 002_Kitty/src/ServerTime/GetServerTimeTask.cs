using System;
using System.Collections.Generic;
using Core;
using Core.AsyncTasks;
using gs.data;
using Kitty.AsyncTasks;

namespace Kitty.ServerTime
{
	/// <summary>
	/// Asks the server op "GetServerTime" (reply {"time": unix ms}) for its clock and gives the
	/// offset from the device's UTC clock. Unless ignoreCache is set, the last offset received is
	/// reused without a request.
	/// </summary>
	public class GetServerTimeTask : AsyncTask
	{
		private static TimeSpan? cachedOffset;

		private bool ignoreCache;

		public GetServerTimeTask(bool ignoreCache) : base(null)
		{
			this.ignoreCache = ignoreCache;
		}

		public TimeSpan OffsetFromDeviceTime { get; private set; }

		public override void StartTask()
		{
			if (!ignoreCache && cachedOffset.HasValue)
			{
				OffsetFromDeviceTime = cachedOffset.Value;
				Complete();
				return;
			}

			NamedAsyncOpTask op = new NamedAsyncOpTask("GetServerTime", null);
			op.OperationSucceeded += (IDictionary<string, object> reply) =>
			{
				OffsetFromDeviceTime = DateUtils.FromTimestampMS(Data.Opt<long>(reply, "time")) - DateTime.UtcNow;
				cachedOffset = OffsetFromDeviceTime;
				Complete();
			};
			op.OperationFailed += (error) => Error();
			op.StartTask();
		}
	}
}
