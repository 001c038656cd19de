// Stands in for UnityEngine.GameObject: components, hierarchy activation, lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeH = true;
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy => activeH;
		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			AddInternal(typeof(Transform));
			foreach (Type t in components) AddComponent(t);
		}

		internal Component AddInternal(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			if (c is Transform tr)
			{
				if (transform != null)
				{
					tr.Take(transform);
					transform.destroyed = true;
					components[0] = tr;
				}
				else components.Add(tr);
				transform = tr;
			}
			else components.Add(c);
			EngineLoop.components.Add(c);
			if (c is MonoBehaviour b) EngineLoop.behaviours.Add(b);
			return c;
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = AddInternal(type);
			if (c is MonoBehaviour b) EngineLoop.Sync(b);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default;
		}
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		// The object asked is always searched, as a prefab is; below it, inactive children only when all.
		void Collect<T>(List<T> list, bool all)
		{
			foreach (Component c in components) if (c is T t) list.Add(t);
			foreach (Transform child in transform.children) if (all || child.gameObject.activeSelf) child.gameObject.Collect(list, all);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		/// <summary>
		/// Unity's version returns a component only if it sits on an active object, the object
		/// asked included; here an inactive object is still searched, and so are its children whose
		/// activeSelf is true.
		/// </summary>
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeH)
					foreach (Component c in t.gameObject.components) if (c is T found) return found;
			return default;
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			Refresh();
		}

		internal void Refresh()
		{
			Transform p = transform.parent;
			bool h = activeSelf && (p == null || p.gameObject.activeH);
			if (h == activeH) return;
			activeH = h;
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour b) EngineLoop.Sync(b);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Refresh();
		}
	}
}
