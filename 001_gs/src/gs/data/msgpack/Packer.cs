/*
 * Declares a msgpack-style writer whose write calls return the Packer, so they chain, as in
 * p.writeArrayBegin(2).write(1).write("a").writeArrayEnd(). Array and map writes open with a size
 * and close with end calls that take an optional check flag. BufferPacker adds buffer size, byte
 * export and clearing.
 */
namespace gs.data.msgpack {

	public interface Packer {
		Packer write(bool o);
		Packer write(sbyte o);
		Packer write(byte o);
		Packer write(short o);
		Packer write(ushort o);
		Packer write(int o);
		Packer write(uint o);
		Packer write(long o);
		Packer write(ulong o);
		Packer write(float o);
		Packer write(double o);
		Packer write(byte[] o);
		Packer write(byte[] o, int off, int len);
		Packer write(string o);
		Packer write(object o);
		Packer writeNil();
		Packer writeArrayBegin(int size);
		Packer writeArrayEnd(bool check);
		Packer writeArrayEnd();
		Packer writeMapBegin(int size);
		Packer writeMapEnd(bool check);
		Packer writeMapEnd();
		void flush();
		void close();
	}

	public interface BufferPacker : Packer {
		int getBufferSize();
		byte[] toByteArray();
		void clear();
	}
}
