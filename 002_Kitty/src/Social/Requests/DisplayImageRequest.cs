using Core.AsyncTasks;
using Core.AssetManager;
using UnityEngine;

namespace Kitty.Social.Requests
{
	/// <summary>
	/// A portrait by image uri, read as a texture asset id; an empty uri gives no texture.
	/// </summary>
	public class DisplayImageRequest : AsyncTask, IDisplayImageRequest
	{
		private readonly string imageUri;

		public DisplayImageRequest(string imageUri) : base(null)
		{
			this.imageUri = imageUri;
		}

		public Texture RetrievedTexture { get; private set; }

		public override void StartTask()
		{
			RetrievedTexture = string.IsNullOrEmpty(imageUri) ? null : AssetManager.Instance.Get<Texture2D>(imageUri);
			Complete();
		}
	}
}
