/*
 * Lists transform operations; DELETE is 0, so it is the default value.
 */
namespace gs.data.jxform {

	public enum JXformOpType {
		DELETE,
		SET,
		RECUR,
		TRUNCATE,
		APPEND,
		INSERT,
		MOVE,
		NONE
	}
}
