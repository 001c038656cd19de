// Stand-in for Unity's events (UnityEngine.Events): listener lists that Invoke calls in order, and the
// calls a scene or prefab stores (target, method, argument), which a clone points at its own copies.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName, argument;

		internal void Invoke()
		{
			MethodInfo m = target.GetType().GetMethods().First(x => x.Name == methodName && x.GetParameters().Length == (argument == null ? 0 : 1));
			m.Invoke(target, argument == null ? null : new[] { Convert.ChangeType(argument, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
		}
	}

	[Serializable]
	public class UnityEvent
	{
		UnityAction calls;
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();

		public void AddListener(UnityAction call) => calls += call;
		public void AddPersistentListener(Object target, string methodName, string argument = null) =>
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		public void Invoke()
		{
			foreach (PersistentCall p in persistentCalls) p.Invoke();
			calls?.Invoke();
		}
	}

	public class UnityEvent<T0>
	{
		UnityAction<T0> calls;

		public void AddListener(UnityAction<T0> call) => calls += call;
		public void Invoke(T0 arg0) => calls?.Invoke(arg0);
	}
}
