/*
 * Declares NetworkRequest, a public class with no members of its own.
 */
namespace gs.net {
	public class NetworkRequest {
	}
}
