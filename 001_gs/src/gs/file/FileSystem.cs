/*
 * Declares a path-keyed file store with size and free-space totals; Read and Write return void,
 * with success and failure events for reading, writing and deleting.
 */
namespace gs.file {
	public interface FileSystem {
		bool Enabled {get;}

		long Size {get;}
		long SpaceAvailable {get;}

		bool Exists(string path);
		void Del(string path);
		void Read(string path);
		void Write(string path, byte[] obj);

		event System.EventHandler FileDeleteSuccess;
		event System.EventHandler FileDeleteFailure;
		event System.EventHandler FileReadSuccess;
		event System.EventHandler FileReadFailure;
		event System.EventHandler FileWriteSuccess;
		event System.EventHandler FileWriteFailure;
	}
}
