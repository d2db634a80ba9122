/*
 * Declares a scalable, positioned visual with a size, a Unity Rect and disposal.
 */
using System;
namespace gs.popup.asset
{

	public interface Asset
	{
		Double scale { get; set; }
		Int32 x { get; set; }
		Int32 y { get; set; }
		Int32 width { get; }
		Int32 height { get; }

		UnityEngine.Rect getRect();
		void Dispose();
	}
}
