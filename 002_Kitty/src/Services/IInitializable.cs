using Core.AsyncTasks;

namespace Kitty.Services
{
	/// <summary>
	/// A service whose start-up runs as a task.
	/// </summary>
	public interface IInitializable
	{
		IAsyncTask Init();
	}
}
