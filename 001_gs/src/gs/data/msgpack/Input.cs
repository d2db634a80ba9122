/*
 * Declares a byte source for unpacking, with bulk reads, buffer referral through BufferReferer,
 * single-value getters, a read-byte counter, and position calls alongside canSeek.
 */
namespace gs.data.msgpack {

	public interface BufferReferer {
		void refer(byte[] bytes, int index, int count);
	}

	public interface Input {
		int read(byte[] b, int off, int len);
		bool tryRefer(BufferReferer bref, int len);
		sbyte readByte();
		void advance();
		sbyte getByte();
		short getShort();
		int getInt();
		long getLong();
		float getFloat();
		double getDouble();
		int getReadByteCount();
		void resetReadByteCount();
		bool canSeek();
		long getPosition();
		void setPosition(long position);
		void close();
	}
}
