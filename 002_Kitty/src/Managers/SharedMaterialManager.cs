using System.Collections.Generic;
using UnityEngine;
using gs;
using gs.log;

namespace Kitty.Managers
{
	/// <summary>
	/// Factory for sharing material instances and keeping reference counter
	/// </summary>
	public static class SharedMaterialManager
	{
		#region Internal Classes

		/// <summary>
		/// Class that represents cached material
		/// </summary>
		public class SharedMaterialItem
		{
			/// <summary>
			/// The unique Id of the material
			/// </summary>
			public string Id;
			/// <summary>
			/// The actual material
			/// </summary>
			public Material Material;

			/// <summary>
			/// Has no lower bound; extra disposals are prevented only by the map removal at zero.
			/// </summary>
			private int refCount;

			public SharedMaterialItem ()
			{
			}

			/// <summary>
			/// Increment the reference count
			/// </summary>
			/// <returns>The new reference count</returns>
			public int IncRefCount ()
			{
				refCount++;
				return refCount;
			}

			/// <summary>
			/// Decrement the reference count
			/// </summary>
			/// <returns>The new reference count</returns>
			public int DecRefCount ()
			{
				refCount--;
				return refCount;
			}

			public int RefCount {
				get {
					return refCount;
				}
			}
		}
		#endregion

		#region Private members
		private static Logger logger = LoggerFactory.GetLogger<Utils.DefaultLogger> ();

		private static Dictionary<string, SharedMaterialItem> materialMap 
			= new Dictionary<string, SharedMaterialItem> ();
		#endregion

		#region Public methods

		/// <summary>
		/// Determine if there is a shared material with the given Id
		/// </summary>
		/// <param name="id">The unique Id of the material to check</param>
		/// <returns>True if a shared material with the Id is found, otherwise false</returns>
		public static bool HasSharedMaterial (string id)
		{
			// Null check avoids the ArgumentNullException that ContainsKey throws on a null key.
			return (null != id) && (materialMap.ContainsKey (id));
		}

		/// <summary>
		/// Find or Create a material item with the given Id
		/// </summary>
		/// <param name="id">The unique Id of the material to find or create</param>
		/// <returns>A shared material instance</returns>
		public static Material CreateSharedMaterial (string id, Material material)
		{
			// A null id makes TryGetValue throw.
			SharedMaterialItem item = null;
			materialMap.TryGetValue (id, out item);

			// found an existing item, bump up the reference count and return the instance
			if (null != item) {
				item.IncRefCount ();
				// When the id already exists, the passed material is ignored and the cached
				// instance is returned; the caller still owns the unused one.
				return item.Material;
			}

			// no item exists yet, setup new material item
			item = new SharedMaterialItem ();
			item.Id = id;
			item.Material = material;

			// The new item starts at a count of one for this caller.
			materialMap.Add (id, item);
			item.IncRefCount ();

			return item.Material;
		}

		/// <summary>
		/// Remove the a shared material with the given Id.  This will immediately delete the material if
		/// there are no more references, otherwise the ref count will be decremented.
		/// </summary>
		/// <param name="id">The unique Id of the shared material to destroy</param>
		public static void DisposeMaterial (string id)
		{
			SharedMaterialItem item = null;
			// find our item to remove
			if (!materialMap.TryGetValue (id, out item)) {
				// Unknown ids are logged and ignored, so double disposal after removal does not
				// throw.
				logger.Error ("Attempting to dispose unknown shared material " + id);
				return;
			}

			// item ref count drops to 0, immediately delete the material
			int newRefCount = item.DecRefCount ();
			// Each create or get call must be paired with one dispose; the material is destroyed
			// on the last one.
			if (newRefCount > 0) {
				return;
			}

			// Removed from the map before destruction so later lookups never return a destroyed
			// material.
			materialMap.Remove (id);
			if (!Application.isPlaying && Application.isEditor) {
				// while in editor and not playing, destroy function wont work and will throw an error
				Object.DestroyImmediate (item.Material);
			} else {
				// Destroy is deferred to the end of the frame during play.
				Object.Destroy (item.Material);
			}
		}

		/// <summary>
		/// Finds a shared material instance
		/// </summary>
		/// <param name="id">The unique Id of the shared material to get</param>
		/// <returns>A shared material instance or null if one doesn't exist for the given id.</returns>
		public static Material GetSharedMaterialInstance (string id)
		{
			SharedMaterialItem item = null;
			materialMap.TryGetValue (id, out item);
			// A lookup counts as a reference; pair it with DisposeMaterial.
			if (null != item) {
				// increment ref count tied to this material
				item.IncRefCount ();
			} 

			return (null == item) ? null : item.Material;
		}
		#endregion
	}
}
