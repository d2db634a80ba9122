/*
 * Declares a byte sink for packing, with raw and typed writes, flush and close; each writeByteAnd
 * variant pairs one byte with a typed value.
 */
namespace gs.data.msgpack {

	public interface Output {
		void write(byte[] b, int off, int len);
		void writeByte(byte v);
		void writeByte(sbyte v);
		void writeShort(short v);
		void writeInt(int v);
		void writeLong(long v);
		void writeFloat(float v);
		void writeDouble(double v);
		void writeByteAndByte(byte b, sbyte v);
		void writeByteAndShort(byte b, short v);
		void writeByteAndInt(byte b, int v);
		void writeByteAndLong(byte b, long v);
		void writeByteAndFloat(byte b, float v);
		void writeByteAndDouble(byte b, double v);
		void flush();
		void close();
	}
}
