// Stand-in for the A* Pathfinding Project's AstarPath: a scene singleton whose Scan() has no graphs to build.
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	private static AstarPath current;

	// Made on a hidden object on first use when no scene object holds one, so it is never null when the world starts.
	public static AstarPath active
	{
		get
		{
			if (current == null)
			{
				current = new GameObject("AstarPath").AddComponent<AstarPath>();
			}
			return current;
		}
	}

	private void Awake()
	{
		current = this;
	}

	public void Scan()
	{
	}
}
