/*
 * Declares the read side: typed reads, array and map begin/end pairs whose begin returns an int
 * count, nil handling, a generic read<T> with templates, getNextType returning a ValueType, and
 * size limits for raw, array and map values. BufferUnpacker adds buffer size and clearing.
 */
namespace gs.data.msgpack {

	public enum ValueType {
		NIL,
		BOOLEAN,
		INTEGER,
		FLOAT,
		ARRAY,
		MAP,
		RAW,
		LONG,
		ULONG
	}

	public interface Unpacker {
		T read<T>(T to);
		T read<T>(Template<T> tmpl);
		T read<T>(T to, Template<T> tmpl);
		void skip();
		int readArrayBegin();
		void readArrayEnd(bool check);
		void readArrayEnd();
		int readMapBegin();
		void readMapEnd(bool check);
		void readMapEnd();
		void readNil();
		bool trySkipNil();
		bool readBoolean();
		sbyte readByte();
		byte readUByte();
		short readShort();
		ushort readUShort();
		int readInt();
		uint readUInt();
		long readLong();
		ulong readULong();
		float readFloat();
		double readDouble();
		byte[] readByteArray();
		string readString();
		object readValue();
		ValueType getNextType();
		int getReadByteCount();
		void resetReadByteCount();
		void setRawSizeLimit(int size);
		void setArraySizeLimit(int size);
		void setMapSizeLimit(int size);
	}

	public interface BufferUnpacker : Unpacker {
		int getBufferSize();
		void clear();
	}
}
