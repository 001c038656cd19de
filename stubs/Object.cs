// Stands in for UnityEngine.Object: identity, destroyed-equals-null, Destroy, Instantiate (hierarchy clone), FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed, dying;
		string _name = "";

		public virtual string name { get => _name; set => _name = value; }
		public int GetInstanceID() => id;

		static bool Dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);

		public static void Destroy(Object o, float t = 0) { if (!Dead(o)) EngineLoop.pendingDestroy.Add((o, Time.now + t)); }
		public static void DestroyImmediate(Object o) { if (!Dead(o)) EngineLoop.DestroyNow(o); }

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		/// <summary>
		/// Only components are searched here, so asking for GameObject or another non-component
		/// type finds nothing, while Unity also returns active GameObjects.
		/// </summary>
		public static Object FindObjectOfType(Type type) =>
			EngineLoop.components.FirstOrDefault(c => !c.destroyed && c.gameObject.activeInHierarchy && type.IsInstanceOfType(c));
		public static T[] FindObjectsOfType<T>() where T : Object =>
			EngineLoop.components.Where(c => !c.destroyed && c.gameObject.activeInHierarchy).OfType<T>().ToArray();

		public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null, default);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
			Clone(original, parent, position, rotation);

		// Without a parent the clone keeps the original's world placement; under a parent, its local one.
		static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
		{
			GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			Transform t = copy.transform;
			if (parent == null)
			{
				t.localPosition = src.transform.position;
				t.localRotation = src.transform.rotation;
			}
			else t.Link(parent);
			if (position != null)
			{
				t.position = position.Value;
				t.rotation = rotation;
			}
			foreach (var pair in map)
				if (pair.Key is Component c) CopyFields(c, pair.Value, c.GetType(), map);
			copy.Refresh();
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.activeH = false;
			go.activeSelf = src.activeSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			if (src.transform.GetType() != typeof(Transform)) go.AddInternal(src.transform.GetType());
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
				if (!(c is Transform) && !c.destroyed) map[c] = go.AddInternal(c.GetType());
			foreach (Transform child in src.transform.children)
				if (!child.destroyed) CloneTree(child.gameObject, map).transform.Link(go.transform);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object) };

		// The fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var fs)) return fs;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && !engineBases.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Storable(f.FieldType))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		static bool Storable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Plain(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Plain(t.GetGenericArguments()[0]);
			return Plain(t);
		}

		/// <summary>
		/// Any value type passes here, so a custom struct without [Serializable] is copied by
		/// Instantiate, while Unity does not serialize such a struct and leaves the clone's field
		/// at its default.
		/// </summary>
		static bool Plain(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
			(t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && t.Namespace?.StartsWith("System") != true);

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
			foreach (var f in Fields(type)) f.SetValue(to, Copy(f.GetValue(from), map));
		}

		static object Copy(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case string _: return v;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
					return arr;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var list = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) list.Add(Copy(e, map));
					return list;
			}
			Type t = v.GetType();
			if (t.IsValueType) return v;
			object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, n, t, map);
			return n;
		}
	}
}
