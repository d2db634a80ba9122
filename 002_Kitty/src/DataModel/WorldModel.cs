using System.Collections.Generic;
using gs.data;

namespace Kitty.DataModel
{
	/// <summary>
	/// A registered world: its config ("world.worlds.&lt;name&gt;", whose "assets" list the world's
	/// assets), the root config "world", and its state.
	/// </summary>
	public class WorldModel
	{
		public WorldModel(string id, IDictionary<string, object> config, IDictionary<string, object> state, IDictionary<string, object> rootConfig)
		{
			Id = id;
			Config = config;
			State = state;
			RootConfig = rootConfig;
		}

		public string Id { get; private set; }
		public IDictionary<string, object> Config { get; private set; }
		public IDictionary<string, object> State { get; private set; }
		public IDictionary<string, object> RootConfig { get; private set; }

		public List<string> GetAssetIds()
		{
			List<string> assetIds = new List<string>();
			foreach (object assetId in Data.Opt(Config, "assets", new List<object>()))
			{
				assetIds.Add((string)assetId);
			}
			return assetIds;
		}
	}
}
