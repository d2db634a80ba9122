/*
 * Declares get, set, delete and existence checks on one object value.
 */
namespace gs.data {

	public interface ILocator {

		bool Exists ();

		object Get ();

		void Set (object value);

		void Del ();
	}
}
