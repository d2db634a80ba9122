/*
 * Creates a new ConsoleLogger on every call, named by the given string or by the type's full name.
 */
using gs.log;

namespace gs {
	public static class LoggerFactory {
		public static Logger GetLogger<T>() {
			return new ConsoleLogger(typeof(T).ToString());
		}

		public static Logger GetLogger(string name) {
			return new ConsoleLogger(name);
		}
	}
}
