/*
 * Declares a disposable popup builder whose init takes system services, a cache and DLC, and
 * returns a PopupFactory. It resolves the files for an event, caches and checks them, builds
 * popups, and loads or unloads typed files.
 */
using System;
using System.Collections.Generic;
using gs.cache;
using gs.dlc;

namespace gs.popup
{
	public interface PopupFactory : IDisposable
	{
		// Events
		event EventHandler<PopupEventArgs> AssetLoaded;
		event EventHandler<PopupEventArgs> AssetLoadFailed;

		PopupFactory init(gs.system.SystemServices sys, CacheManager cache, DLC dlc);
		List<string> getFilesForEvent(IDictionary<string, Object> ev);
		void updateFileCache(List<string> files);
		Boolean filesValid(List<string> files);
		Popup build(IDictionary<string, Object> data);
		Boolean filesLoaded(List<string> files);
		T getLoadedFile<T>(string file);
		void unloadFile<T>(string file);
		void memoryReport();
	}

}
