using System;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour and passes on the application's pause,
/// resume and quit. Instance lives on its own object; the class can also be added to any object.
/// </summary>
public class MonoBehaviourProxy : MonoBehaviour
{
	private static MonoBehaviourProxy instance;

	public event Action ApplicationPauseEvent = delegate { };
	public event Action ApplicationResumeEvent = delegate { };
	public event Action ApplicationQuitEvent = delegate { };

	public static MonoBehaviourProxy Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("MonoBehaviourProxy").AddComponent<MonoBehaviourProxy>();
			}
			return instance;
		}
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			ApplicationPauseEvent();
		}
		else
		{
			ApplicationResumeEvent();
		}
	}

	void OnApplicationQuit()
	{
		ApplicationQuitEvent();
	}
}
