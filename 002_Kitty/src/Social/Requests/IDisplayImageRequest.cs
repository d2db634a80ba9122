/*
 * An async task whose result is a retrieved texture.
 */
using Core.AsyncTasks;
using UnityEngine;

namespace Kitty.Social.Requests
{
	public interface IDisplayImageRequest : IAsyncTask
	{
		Texture RetrievedTexture { get; }
	}
}
