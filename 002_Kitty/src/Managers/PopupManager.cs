using System;
using System.Collections.Generic;
using Core;
using Core.AssetManager;
using Kitty.UI.Popup;

namespace Kitty.Managers
{
	/// <summary>
	/// Popups wait in Queue and show one at a time, each through the view its id names ("generic", "levelup"):
	/// the asset of that id, under the UI root. The view's buttons close the current popup and the next one follows.
	/// </summary>
	public static class PopupManager
	{
		public const string VIEW_GENERIC = "generic";

		public static readonly PopupQueue Queue = new PopupQueue();
	}

	public class PopupQueue
	{
		private readonly List<QueuedPopup> popups = new List<QueuedPopup>();
		private BasePopup view;
		private AssetLoadProxy viewLoad;

		/// <summary>The popup shown, or null.</summary>
		public QueuedPopup Current
		{
			get { return popups.Count > 0 ? popups[0] : null; }
		}

		public void Push(string viewId, Action<QueuedPopup> onButton1, Action<QueuedPopup> onButton2, PropertyContainer data, string tag = null)
		{
			popups.Add(new QueuedPopup(this, viewId, onButton1, onButton2, data, tag));
			ShowCurrent();
		}

		internal void Remove(QueuedPopup popup)
		{
			if (popup == Current && view != null)
			{
				UnityEngine.Object.Destroy(view.gameObject);
				AssetManager.Instance.UnloadAssets(viewLoad.LoadId);
				view = null;
			}
			popups.Remove(popup);
		}

		/// <summary>Shows the current popup through its view, unless it is shown already.</summary>
		internal void ShowCurrent()
		{
			if (Current == null || view != null)
			{
				return;
			}
			viewLoad = AssetManager.Instance.LoadAssetSync(Current.ViewId).AssetLoadProxy;
			view = AssetManager.Instance.Instantiate<BasePopup>(Current.ViewId);
			view.transform.SetParent(KittyGameStateController.Instance.UIRootTransform, false);
			view.Show(Current);
		}
	}

	public class QueuedPopup
	{
		private readonly PopupQueue queue;
		private readonly Action<QueuedPopup> onButton1;
		private readonly Action<QueuedPopup> onButton2;

		internal QueuedPopup(PopupQueue queue, string viewId, Action<QueuedPopup> onButton1, Action<QueuedPopup> onButton2, PropertyContainer data, string tag)
		{
			this.queue = queue;
			this.onButton1 = onButton1;
			this.onButton2 = onButton2;
			ViewId = viewId;
			Data = data;
			Tag = tag;
		}

		public string ViewId { get; private set; }
		public PropertyContainer Data { get; private set; }
		public string Tag { get; private set; }

		/// <summary>
		/// Closes the popup with button 1 or 2 (other numbers: no button) and runs its callback; then the next
		/// popup shows.
		/// </summary>
		public void Close(int button)
		{
			queue.Remove(this);
			Action<QueuedPopup> callback = button == 1 ? onButton1 : button == 2 ? onButton2 : null;
			if (callback != null)
			{
				callback(this);
			}
			queue.ShowCurrent();
		}
	}
}
