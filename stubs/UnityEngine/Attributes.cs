// Part of the Unity engine stand-in: attributes that the editor reads.
using System;

namespace UnityEngine
{
	// As in the engine, allowed on any declaration (the game puts some on properties and methods).
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent (Type requiredComponent) { type = requiredComponent; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class SharedBetweenAnimatorsAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute (string header) { }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute (float min, float max) { }
	}
}
