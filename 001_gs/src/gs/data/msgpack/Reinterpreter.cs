/*
 * Overlays short, int, long, float and double at offset zero, so writing one field and reading
 * another reinterprets the same bits.
 */
using System.Runtime.InteropServices;

namespace gs.data.msgpack {

	[StructLayout(LayoutKind.Explicit)]
	internal struct Reinterpreter {
		[FieldOffset(0)]
		public short ShortValue;
		[FieldOffset(0)]
		public int IntValue;
		[FieldOffset(0)]
		public long LongValue;
		[FieldOffset(0)]
		public float FloatValue;
		[FieldOffset(0)]
		public double DoubleValue;
	}
}
