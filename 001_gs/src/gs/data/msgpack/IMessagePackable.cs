/*
 * Declares a paired write to a Packer and read from an Unpacker.
 */
namespace gs.data.msgpack {

	public interface IMessagePackable {
		void WriteTo(Packer p);
		void ReadFrom(Unpacker u);
	}
}
