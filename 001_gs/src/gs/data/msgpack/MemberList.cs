/*
 * Declares MemberList, a public class in this namespace that has no members.
 */
namespace gs.data.msgpack {
	public class MemberList {
	}
}
