/*
 * Declares a popup that init ties to a PopupFactory, a data dictionary, a file list and system
 * services. After that, scale, position, show, hide and click drive it. Events report when it is
 * shown, when a button is clicked, and when it loads or fails to load.
 */
using System;
using System.Collections.Generic;

namespace gs.popup
{
	public interface Popup {
		event EventHandler onPopupShown;
		event EventHandler<ButtonClickArgs> onButtonClick;
		event EventHandler<PopupEventArgs> PopupLoaded;
		event EventHandler<PopupEventArgs> PopupLoadFailed;

		void init(PopupFactory factory, IDictionary<string, Object> _data, List<string> files, gs.system.SystemServices sys);
		Double scale { get; set; }
		Int32 x { get; set; }
		Int32 y { get; set; }
		Int32 height { get; }
		Int32 width { get; }
		void click(string id);
		void show();
		void hide();

		IDictionary<string, System.Object> data { get; }
		IDictionary<string, System.Object> assets { get; }
		bool isLoaded();
		bool hasDisplayObject();
		void Dispose();
	}
}
