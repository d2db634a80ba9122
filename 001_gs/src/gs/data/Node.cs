/*
 * Declares an internal generic node built from two values, yielding an overlay or a value.
 */
using System.Collections.Generic;

namespace gs.data {

	internal interface Node<T> {

		bool HasChanges ();

		void Construct (T from, T to);

		IDictionary<string,object> AsOverlay ();

		T AsValue ();

		bool ShouldOverlay ();

		int GetOverlayCost ();
	}
}
