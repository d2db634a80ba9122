using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

namespace Core.Profiling
{
	/// <summary>
	/// Records labelled time marks during start-up; End logs them with the time since the first
	/// mark and starts over.
	/// </summary>
	public static class SessionProfiler
	{
		private static readonly gs.log.Logger logger = gs.LoggerFactory.GetLogger("SessionProfiler");
		private static readonly List<KeyValuePair<string, float>> samples = new List<KeyValuePair<string, float>>();

		/// <summary>
		/// A bare call is labelled with the calling member's name.
		/// </summary>
		public static void RecordSample([CallerMemberName] string label = "")
		{
			samples.Add(new KeyValuePair<string, float>(label, Time.realtimeSinceStartup));
		}

		public static void End()
		{
			if (samples.Count == 0)
			{
				return;
			}
			StringBuilder message = new StringBuilder("Session samples:");
			float start = samples[0].Value;
			foreach (KeyValuePair<string, float> sample in samples)
			{
				message.AppendFormat(" {0}@{1:0.000}s", sample.Key, sample.Value - start);
			}
			logger.Info(message.ToString());
			samples.Clear();
		}
	}
}
