/*
 * Declares gauges, float counters and named benchmarks; EndBenchmark returns an Int64 for a given
 * name.
 */
using System;
using System.Collections.Generic;

namespace gs.metrics
{
	public interface MetricsService {
		void Gauge(String name, Object value);
		void Counter(String name, Single inc);
		void Start();
		void Stop();
		void Clear();
		IList<IDictionary<String, Object>> Summary();
		void StartBenchmark(String name);
		Int64 EndBenchmark(String name);
	}
}
