/*
 * Animates a Vector3 between two values over a time window, using a chosen easing curve. Each
 * tween stores an absolute start time: Time.time at construction plus the delay. advance is called
 * with the current time. It passes each started tween's eased value to the apply callback together
 * with the id and property, and drops tweens whose window has ended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FTween
{
	public TweenProperty property;
	public TweenStyle style;
	public Vector3 from;
	public Vector3 to;
	public float startTime;
	public float duration;

	public FTween(TweenProperty _property, TweenStyle _style, Vector3 _from, Vector3 _to, float _duration, float _delay)
	{
		property = _property;
		style = _style;
		from = _from;
		to = _to;
		duration = _duration;
		startTime = Time.time + _delay;
	}

	public static void advance(List<FTween> tweens, float time, int id, Action<int, TweenProperty, Vector3> apply)
	{
		// Iterates over a copy so finished tweens can be removed from the list inside the loop. A
		// tween's last apply happens on the same call that removes it, with t clamped to 1.
		foreach (FTween tween in tweens.ToArray())
		{
			if (!tween.hasStarted(time))
				continue;
			apply(id, tween.property, tween.valueAt(time));
			if (tween.isFinished(time))
				tweens.Remove(tween);
		}
	}

	public bool hasStarted(float time)
	{
		return time >= startTime;
	}

	public bool isFinished(float time)
	{
		return time >= startTime + duration;
	}

	public Vector3 valueAt(float time)
	{
		// A zero or negative duration jumps straight to the end value. Example: startTime 10,
		// duration 2 and time 11 give t 0.5; in_quad eases that to 0.25, so going from 0 to 4
		// yields 1.
		float t = duration <= 0f ? 1f : Mathf.Clamp01((time - startTime) / duration);
		return from + (to - from) * ease(style, t);
	}

	public static float ease(TweenStyle style, float t)
	{
		const float back = 1.70158f;
		switch (style)
		{
			case TweenStyle.in_quad:
				return t * t;
			case TweenStyle.out_quad:
				return t * (2f - t);
			case TweenStyle.in_out_quad:
				// Both halves meet at t 0.5 with value 0.5.
				return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case TweenStyle.in_out_cubic:
				return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
			// A piecewise curve of four parabolas; at t 1 the last branch gives 7.5625 × (0.125 /
			// 2.75)² + 0.984375 = 1.
			case TweenStyle.out_bounce:
				if (t < 1f / 2.75f)
					return 7.5625f * t * t;
				if (t < 2f / 2.75f)
				{
					t -= 1.5f / 2.75f;
					return 7.5625f * t * t + 0.75f;
				}
				if (t < 2.5f / 2.75f)
				{
					t -= 2.25f / 2.75f;
					return 7.5625f * t * t + 0.9375f;
				}
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			case TweenStyle.ease_in_back:
				return t * t * ((back + 1f) * t - back);
			case TweenStyle.ease_out_back:
				t -= 1f;
				return t * t * ((back + 1f) * t + back) + 1f;
			case TweenStyle.ease_in_out_back:
				float s = back * 1.525f;
				t *= 2f;
				if (t < 1f)
					return 0.5f * (t * t * ((s + 1f) * t - s));
				t -= 2f;
				return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
			case TweenStyle.out_elastic:
				// The ends are returned unchanged, because at t 1 the formula would not land
				// exactly on 1.
				if (t <= 0f || t >= 1f)
					return t;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
		}
		// Unlisted styles fall back to linear.
		return t;
	}
}
