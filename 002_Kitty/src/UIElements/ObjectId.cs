using UnityEngine;

namespace Kitty.UIElements
{
	/// <summary>
	/// A fixed id on a scene object, so scripted steps can name it.
	/// </summary>
	public class ObjectId : MonoBehaviour
	{
		public string Id;
	}
}
