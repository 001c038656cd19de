// Stands in for UnityEngine's script attributes; RequireComponent is honoured by AddComponent.
using System;

namespace UnityEngine
{
	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	public class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
}
