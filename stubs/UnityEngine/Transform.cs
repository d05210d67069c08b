// Part of the Unity engine stand-in: the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform> ();

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent (value); }
		}

		public Transform root
		{
			get {
				Transform t = this;
				while (t.parentValue != null) t = t.parentValue;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index) { return children [index]; }

		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }

		public void SetParent (Transform p) { SetParent (p, true); }

		public void SetParent (Transform p, bool worldPositionStays)
		{
			// In this stub no check stops a transform from being parented to itself or to one of
			// its descendants, which Unity refuses.
			if (p == parentValue) return;
			Vector3 worldPosition = position, worldScale = lossyScale;
			Quaternion worldRotation = rotation;
			Host.Transition (gameObject, () => {
				parentValue?.children.Remove (this);
				parentValue = p;
				p?.children.Add (this);
			});
			if (!worldPositionStays) return;
			position = worldPosition;
			rotation = worldRotation;
			localScale = p == null ? worldScale : Divide (worldScale, p.lossyScale);
		}

		public Transform Find (string n)
		{
			Transform t = this;
			foreach (string part in n.Split ('/')) {
				t = t.children.Find (c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild (string n) { return Find (n); }

		public void DetachChildren ()
		{
			foreach (Transform c in children.ToArray ()) c.SetParent (null);
		}

		/// <summary>
		/// A root always reports index 0 in this stub, and SetSiblingIndex leaves it where it is,
		/// while Unity also keeps an order among a scene's root objects.
		/// </summary>
		public int GetSiblingIndex () { return parentValue == null ? 0 : parentValue.children.IndexOf (this); }

		public void SetSiblingIndex (int index)
		{
			if (parentValue == null) return;
			parentValue.children.Remove (this);
			parentValue.children.Insert (Math.Max (0, Math.Min (index, parentValue.children.Count)), this);
		}

		public void SetAsFirstSibling () { SetSiblingIndex (0); }

		public void SetAsLastSibling () { SetSiblingIndex (int.MaxValue); }

		// Copies the local placement (every field but the hierarchy) from another transform.
		internal void CopyPlacement (Transform from)
		{
			for (Type t = GetType (); t != typeof (Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.Name != nameof (parentValue) && f.Name != nameof (children) && f.DeclaringType.IsInstanceOfType (from)) f.SetValue (this, f.GetValue (from));
				}
			}
		}
	}
}
