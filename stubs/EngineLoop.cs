// Stands in for the Unity player loop: scene wake-up, frame order, coroutines, deferred destroys, quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static bool quitRequested;
		static bool loading, atEndOfFrame;
		internal static List<Component> components = new List<Component>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		/// <summary>
		/// The loop sends only these messages, so no FixedUpdate or other physics callback ever
		/// runs, unlike Unity's player loop.
		/// </summary>
		enum Msg { Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit }
		static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();

		public static void BeginScene() { loading = true; }

		public static void EndScene()
		{
			loading = false;
			foreach (MonoBehaviour b in behaviours.ToArray()) Sync(b);
		}

		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.now += deltaTime;
			Time.frameCount++;
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && !b.started) { b.started = true; Send(b, Msg.Start); }
			Each(Msg.Update);
			Resume();
			Each(Msg.LateUpdate);
			atEndOfFrame = true;
			Resume();
			atEndOfFrame = false;
			var doomed = pendingDestroy.FindAll(d => d.at <= Time.now);
			pendingDestroy.RemoveAll(d => d.at <= Time.now);
			foreach (var d in doomed) if (!d.obj.destroyed) DestroyNow(d.obj);
			components.RemoveAll(c => c.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			Input.EndFrame();
		}

		public static void Quit()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.gameObject.activeInHierarchy) Send(b, Msg.OnApplicationQuit);
		}

		// Unloads the scene: every object is destroyed (OnDisable, OnDestroy), then all state is forgotten.
		public static void ResetAll()
		{
			foreach (Component c in components.ToArray()) if (!c.destroyed) DestroyNow(c.gameObject);
			components = new List<Component>();
			behaviours = new List<MonoBehaviour>();
			pendingDestroy = new List<(Object, double)>();
			coroutines = new List<Coroutine>();
			Camera.all.Clear();
			loading = quitRequested = false;
			Time.now = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			Input.Reset();
			Screen.Reset();
		}

		static void Each(Msg message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && b.started) Send(b, message);
		}

		// Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.
		internal static void Sync(MonoBehaviour b)
		{
			if (loading || b.destroyed) return;
			bool active = b.gameObject.activeInHierarchy;
			if (active && !b.awoken)
			{
				b.awoken = true;
				Send(b, Msg.Awake);
				active = b.gameObject.activeInHierarchy;
			}
			bool on = active && b.enabled && !b.destroyed;
			if (on != b.live)
			{
				b.live = on;
				Send(b, on ? Msg.OnEnable : Msg.OnDisable);
			}
			if (!active) coroutines.ForEach(c => { if (ReferenceEquals(c.owner, b)) c.done = true; });
		}

		internal static void DestroyNow(Object o)
		{
			if (o.dying) return;
			o.dying = true;
			if (o is GameObject go)
			{
				foreach (Component c in go.components.ToArray()) if (!(c is Transform)) Farewell(c);
				foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
				go.transform.Link(null);
				go.transform.destroyed = true;
			}
			else if (o is Component c)
			{
				Farewell(c);
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		static void Farewell(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour b)
			{
				if (b.live) { b.live = false; Send(b, Msg.OnDisable); }
				if (b.awoken) Send(b, Msg.OnDestroy);
				coroutines.ForEach(r => { if (ReferenceEquals(r.owner, b)) r.done = true; });
			}
			c.destroyed = true;
		}

		// Message methods are found by name whatever their access; the most derived one wins.
		static void Send(MonoBehaviour b, Msg msg)
		{
			Type type = b.GetType();
			if (!messages.TryGetValue(type, out MethodInfo[] found))
			{
				found = new MethodInfo[8];
				for (int i = 0; i < found.Length; i++)
					for (Type t = type; found[i] == null && t != typeof(MonoBehaviour); t = t.BaseType)
						found[i] = t.GetMethod(((Msg)i).ToString(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[type] = found;
			}
			MethodInfo m = found[(int)msg];
			if (m == null) return;
			try
			{
				// Any message that returns an IEnumerator is run as a coroutine here, Update
				// included; Unity accepts that for Start but reports an error for Update.
				if (m.Invoke(b, null) is IEnumerator e) StartCoroutine(b, e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		// Runs the coroutine until its next wait; a yielded IEnumerator runs to its end first.
		static void Step(Coroutine c)
		{
			try
			{
				while (c.stack.Count > 0)
				{
					IEnumerator top = c.stack.Peek();
					if (!top.MoveNext()) { c.stack.Pop(); continue; }
					if (top.Current is IEnumerator inner) { c.stack.Push(inner); continue; }
					c.wait = top.Current;
					c.yieldFrame = Time.frameCount;
					c.yieldedAtEnd = atEndOfFrame;
					if (c.wait is WaitForSeconds w) c.until = Time.now + w.seconds;
					return;
				}
			}
			catch (Exception ex) { Debug.LogException(ex); }
			c.done = true;
		}

		static void Resume()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				bool ready = atEndOfFrame
					? c.wait is WaitForEndOfFrame && (c.yieldFrame < Time.frameCount || !c.yieldedAtEnd)
					: c.wait switch
					{
						WaitForEndOfFrame _ => false,
						WaitForSeconds _ => c.yieldFrame < Time.frameCount && Time.now >= c.until,
						Coroutine other => other.done,
						_ => c.yieldFrame < Time.frameCount,
					};
				if (ready) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
