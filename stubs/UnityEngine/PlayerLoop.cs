// Stand-in for Unity's player loop and scripting runtime (UnityEngine): MonoBehaviour with coroutines and
// Invoke, WaitForSeconds, Time, and the loop itself (Start once, FixedUpdate in steps of the project's fixed
// timestep of one frame, 1/30 s, Update, coroutines and Invoke timers, OnGUI), which the host and the tests drive
// frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal string m_name;
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal float m_resumeAt;
		internal bool m_done;
	}

	public static class Time
	{
		public static float deltaTime = 1f / 30f;
		public static float fixedDeltaTime = 1f / 30f;
		/// <summary>
		/// Nothing reads timeScale here, so setting it changes neither deltaTime nor Time.time,
		/// unlike Unity, where both scale with it.
		/// </summary>
		public static float timeScale = 1f;
		public static float time;
		public static float fixedTime;
		/// <summary>
		/// This returns the game clock here, while Unity gives the real time since startup, which
		/// is not scaled and keeps going during pauses.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
		public static int frameCount;
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
		internal readonly List<KeyValuePair<string, float>> m_invokes = new List<KeyValuePair<string, float>>();
		internal bool m_started;
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Coroutine c = StartCoroutine((IEnumerator)m.Invoke(this, null));
			c.m_name = methodName;
			return c;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.m_stack.Push(routine);
			m_coroutines.Add(c);
			PlayerLoop.step(c);
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in m_coroutines)
				if (c.m_name == methodName)
					c.m_done = true;
			m_coroutines.RemoveAll(c => c.m_done);
		}

		public void Invoke(string methodName, float time)
		{
			m_invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
		}

		public void CancelInvoke(string methodName)
		{
			m_invokes.RemoveAll(i => i.Key == methodName);
		}
	}

	public static class PlayerLoop
	{
		private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		private static float s_fixedAccumulator;
		private static float s_frameTime;

		internal static void register(MonoBehaviour mb)
		{
			s_behaviours.Add(mb);
			call(mb, "Awake");
			if (mb.enabled)
				call(mb, "OnEnable");
		}

		internal static void unregister(MonoBehaviour mb)
		{
			s_behaviours.Remove(mb);
		}

		public static object call(MonoBehaviour mb, string method, params object[] args)
		{
			Type[] types = Array.ConvertAll(args, a => a.GetType());
			MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
			if (m == null)
				return null;
			object result = m.Invoke(mb, args);
			if (result is IEnumerator)
				mb.StartCoroutine((IEnumerator)result);
			return result;
		}

		public static void sendToAll(string method, params object[] args)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				call(mb, method, args);
		}

		public static void runFrame()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_started && mb.enabled)
				{
					mb.m_started = true;
					call(mb, "Start");
				}
			}

			s_frameTime += Time.deltaTime;
			s_fixedAccumulator += Time.deltaTime;
			while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
			{
				s_fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				Time.time = Time.fixedTime;
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
					if (mb.enabled && mb.m_started)
						call(mb, "FixedUpdate");
			}

			Time.time = s_frameTime;
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.enabled && mb.m_started)
					call(mb, "Update");

			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				foreach (Coroutine c in mb.m_coroutines.ToArray())
					if (!c.m_done && Time.time >= c.m_resumeAt)
						step(c);
				mb.m_coroutines.RemoveAll(c => c.m_done);

				foreach (KeyValuePair<string, float> invoke in mb.m_invokes.ToArray())
				{
					if (Time.time >= invoke.Value && mb.m_invokes.Remove(invoke))
						call(mb, invoke.Key);
				}
			}

			// OnGUI is called once per frame here, while Unity calls it once for each GUI event,
			// which is several times in a frame.
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.enabled && mb.m_started)
					call(mb, "OnGUI");

			Input.endFrame();
			Time.frameCount++;
		}

		internal static void step(Coroutine c)
		{
			while (c.m_stack.Count > 0)
			{
				IEnumerator routine = c.m_stack.Peek();
				if (!routine.MoveNext())
				{
					c.m_stack.Pop();
					continue;
				}
				object current = routine.Current;
				if (current is IEnumerator)
				{
					c.m_stack.Push((IEnumerator)current);
					continue;
				}
				if (current is WaitForSeconds)
					c.m_resumeAt = Time.time + ((WaitForSeconds)current).m_seconds;
				else
					c.m_resumeAt = Time.time + Time.deltaTime * 0.5f;
				return;
			}
			c.m_done = true;
		}

		public static void reset()
		{
			s_behaviours.Clear();
			GameObject.DestroyAll();
			s_fixedAccumulator = 0f;
			s_frameTime = 0f;
			Time.time = 0f;
			Time.fixedTime = 0f;
			Time.frameCount = 0;
			Input.reset();
			Application.reset();
		}
	}
}
