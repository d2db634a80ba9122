using System.Collections.Generic;
using Kitty.DataModel;

namespace Kitty.Managers
{
	/// <summary>
	/// A tool that checks the world state before and after the world is built. No check is
	/// configured, so a run only logs where it ran.
	/// </summary>
	public class StatePatrolToolManager
	{
		private static readonly gs.log.Logger logger = gs.LoggerFactory.GetLogger<StatePatrolToolManager>();
		private static StatePatrolToolManager instance;

		public static StatePatrolToolManager Instance
		{
			get { return instance ?? (instance = new StatePatrolToolManager()); }
		}

		/// <summary>The state the runs look at.</summary>
		public IDictionary<string, object> StateData { get; set; }

		public void Run(StatePatrolToolCommandDef.RunLocations location, Dictionary<string, object> args)
		{
			logger.Debug("Run {0}", location);
		}
	}
}
