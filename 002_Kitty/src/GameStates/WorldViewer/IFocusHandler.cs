using System;

namespace Kitty.GameStates.WorldViewer
{
	/// <summary>
	/// Something that takes the world's focus (input off) until it raises FocusEnded.
	/// </summary>
	public interface IFocusHandler
	{
		event EventHandler FocusEnded;
		void OnBeginFocus();
		void OnEndFocus();
	}
}
