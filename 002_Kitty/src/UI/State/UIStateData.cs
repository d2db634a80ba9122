namespace Kitty.UI.State {

	using System;
	using UnityEngine;

	/// <summary>
	/// One component's saved look for one state: which component type it covers, and how to read it
	/// from and write it back to an object.
	/// </summary>
	[Serializable]
	public abstract class UIStateData {
		public abstract Type ComponentType { get; }

		public abstract void StoreStateData(GameObject targetObject);

		public abstract void ApplyStateData(GameObject targetObject);
	}
}
