// Stand-in for LeanTween: value and local-x tweens run each frame by a hidden ticker object.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only three of LeanTween's easing types are defined in this stub; the library's LeanTweenType has
/// many more, such as easeInQuad and easeOutBounce.
/// </summary>
public enum LeanTweenType { linear, easeOutQuad, easeInOutSine }

/// <summary>
/// This stub's LTDescr offers only setEase, setOnUpdate and setOnComplete; the library's also has
/// setDelay, setLoopPingPong and many other setters.
/// </summary>
public class LTDescr
{
	internal GameObject target;
	internal float from, to, time, passed;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action<float> apply, onUpdate;
	internal Action onComplete;
	internal Action<object> onCompleteObject;

	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
	public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setOnComplete(Action<object> onComplete) { onCompleteObject = onComplete; return this; }

	internal void Complete()
	{
		if (onComplete != null) onComplete();
		if (onCompleteObject != null) onCompleteObject(null);
	}

	// Advances by dt; true once finished.
	internal bool Step(float dt)
	{
		passed += dt;
		float t = time <= 0f ? 1f : Math.Min(passed / time, 1f);
		if (ease == LeanTweenType.easeOutQuad) t = t * (2f - t);
		else if (ease == LeanTweenType.easeInOutSine) t = -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
		float v = from + (to - from) * t;
		if (apply != null) apply(v);
		if (onUpdate != null) onUpdate(v);
		return passed >= time;
	}
}

public class LeanTween
{
	class Ticker : MonoBehaviour
	{
		internal List<LTDescr> tweens = new List<LTDescr>();

		void Update()
		{
			foreach (LTDescr tween in tweens.ToArray())
			{
				if (!tweens.Contains(tween)) continue;
				if (tween.target == null) { tweens.Remove(tween); continue; }
				if (tween.Step(Time.deltaTime)) { tweens.Remove(tween); tween.Complete(); }
			}
		}
	}

	static Ticker ticker;

	// The ticker lives on a "~LeanTween" object made on first use (again after the scene is cleared).
	static LTDescr Add(GameObject gameObject, float from, float to, float time)
	{
		if (ticker == null) ticker = new GameObject("~LeanTween").AddComponent<Ticker>();
		LTDescr tween = new LTDescr { target = gameObject, from = from, to = to, time = time };
		ticker.tweens.Add(tween);
		return tween;
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		return Add(gameObject, from, to, time);
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		LTDescr tween = Add(gameObject, t.localPosition.x, to, time);
		tween.apply = x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; };
		return tween;
	}

	public static void cancel(GameObject gameObject)
	{
		cancel(gameObject, false);
	}

	public static void cancel(GameObject gameObject, bool callOnComplete)
	{
		if (ticker == null) return;
		foreach (LTDescr tween in ticker.tweens.ToArray())
		{
			if (tween.target != gameObject) continue;
			ticker.tweens.Remove(tween);
			if (callOnComplete) tween.Complete();
		}
	}
}
