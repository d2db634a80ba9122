using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.AsyncTasks
{
	public interface IAsyncTask
	{
		event Action<IAsyncTask> TaskCompleted;
		event Action<IAsyncTask> TaskError;
		void StartTask();
	}

	public class AsyncTaskError
	{
		public AsyncTaskError(string message, int code)
		{
			Message = message;
			Code = code;
		}

		public string Message { get; private set; }
		public int Code { get; private set; }

		public override string ToString()
		{
			return Message;
		}
	}

	/// <summary>
	/// Base task: a subclass starts its work in StartTask and ends it with Complete or Error.
	/// </summary>
	public abstract class AsyncTask : IAsyncTask
	{
		private readonly MonoBehaviour coroutineRunner;

		public event Action<IAsyncTask> TaskCompleted = delegate { };
		public event Action<IAsyncTask> TaskError = delegate { };

		/// <summary>
		/// coroutineRunner hosts the task's coroutines; null means MonoBehaviourProxy.Instance.
		/// </summary>
		protected AsyncTask(MonoBehaviour coroutineRunner = null)
		{
			this.coroutineRunner = coroutineRunner;
		}

		/// <summary>
		/// The error the task failed with, if it gave one.
		/// </summary>
		public AsyncTaskError LastError { get; private set; }

		protected MonoBehaviour CoroutineRunner
		{
			get { return coroutineRunner != null ? coroutineRunner : MonoBehaviourProxy.Instance; }
		}

		public virtual void StartTask()
		{
		}

		protected void Complete()
		{
			TaskCompleted(this);
		}

		protected void Error()
		{
			Error(null);
		}

		protected void Error(AsyncTaskError error)
		{
			LastError = error;
			TaskError(this);
		}
	}

	/// <summary>
	/// Completes as soon as it is started.
	/// </summary>
	public class AutoCompleteTask : AsyncTask
	{
		public override void StartTask()
		{
			Complete();
		}
	}

	/// <summary>
	/// Fails with the given error as soon as it is started.
	/// </summary>
	public class AutoErrorTask : AsyncTask
	{
		private readonly AsyncTaskError error;

		public AutoErrorTask(AsyncTaskError error)
		{
			this.error = error;
		}

		public override void StartTask()
		{
			Error(error);
		}
	}

	/// <summary>
	/// Runs a coroutine that is handed the task's complete and error callbacks.
	/// </summary>
	public class GenericAsyncTask : AsyncTask
	{
		private readonly Func<Action, Action<AsyncTaskError>, IEnumerator> body;

		public GenericAsyncTask(Func<Action, Action<AsyncTaskError>, IEnumerator> body)
		{
			this.body = body;
		}

		public override void StartTask()
		{
			CoroutineRunner.StartCoroutine(body(Complete, Error));
		}
	}

	/// <summary>
	/// Runs its tasks one after another; completes after the last, fails on the first error.
	/// </summary>
	public class AsyncTaskChain : AsyncTask
	{
		private readonly List<IAsyncTask> tasks = new List<IAsyncTask>();
		private int current;

		public void AddTask(IAsyncTask task)
		{
			tasks.Add(task);
		}

		public override void StartTask()
		{
			current = 0;
			StartNext();
		}

		private void StartNext()
		{
			if (current >= tasks.Count)
			{
				Complete();
				return;
			}
			IAsyncTask task = tasks[current];
			task.TaskCompleted += OnTaskCompleted;
			task.TaskError += OnTaskError;
			task.StartTask();
		}

		private void OnTaskCompleted(IAsyncTask task)
		{
			Unhook(task);
			current++;
			StartNext();
		}

		private void OnTaskError(IAsyncTask task)
		{
			Unhook(task);
			AsyncTask failed = task as AsyncTask;
			Error(failed != null ? failed.LastError : null);
		}

		private void Unhook(IAsyncTask task)
		{
			task.TaskCompleted -= OnTaskCompleted;
			task.TaskError -= OnTaskError;
		}
	}
}
