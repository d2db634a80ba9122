using System;
using System.Collections.Generic;

namespace Kitty.DataModel
{
	/// <summary>
	/// A model kept in a dictionary of the player's state; subclasses write to it and then call
	/// DispatchModelChanged.
	/// </summary>
	public abstract class BaseModel : IModelChangeable
	{
		protected IDictionary<string, object> stateData;

		public event EventHandler ModelChanged = delegate { };

		public IDictionary<string, object> State
		{
			get { return stateData; }
		}

		protected void DispatchModelChanged()
		{
			ModelChanged(this, EventArgs.Empty);
		}
	}
}
