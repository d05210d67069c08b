// Stands in for NGUI: the helpers for adding, finding, activating and destroying interface objects.
using UnityEngine;

public static class NGUITools
{
	/// <summary>The screen's size in pixels.</summary>
	public static Vector2 screenSize { get { return new Vector2 (Screen.width, Screen.height); } }

	/// <summary>Adds an empty child object under the parent.</summary>
	public static GameObject AddChild (GameObject parent)
	{
		var go = new GameObject ();
		Attach (parent, go);
		return go;
	}

	/// <summary>Adds a copy of the prefab under the parent, at the parent's origin, unrotated and unscaled.</summary>
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		var go = (GameObject)Object.Instantiate (prefab);
		Attach (parent, go);
		return go;
	}

	static void Attach (GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static T AddMissingComponent<T> (GameObject go) where T : Component
	{
		T comp = go.GetComponent<T> ();
		if (comp == null) comp = go.AddComponent<T> ();
		return comp;
	}

	/// <summary>Takes an object out of its parent at once and destroys it at the end of the frame.</summary>
	public static void Destroy (Object obj)
	{
		if (obj == null) return;
		if (obj is GameObject) ((GameObject)obj).transform.parent = null;
		Object.Destroy (obj);
	}

	/// <summary>The nearest T on the object or up its parents.</summary>
	public static T FindInParents<T> (GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T> (go.transform);
	}

	public static T FindInParents<T> (Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent) {
			T comp = t.GetComponent<T> ();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>Tells the widgets under the object that their parent changed; they cache nothing that depends on it here.</summary>
	public static void MarkParentAsChanged (GameObject go)
	{
	}

	public static void SetActive (GameObject go, bool state)
	{
		if (go != null) go.SetActive (state);
	}

	public static void SetActiveChildren (GameObject go, bool state)
	{
		foreach (Transform child in go.transform) child.gameObject.SetActive (state);
	}

	/// <summary>Puts the object and everything under it on the layer.</summary>
	public static void SetLayer (GameObject go, int layer)
	{
		go.layer = layer;
		SetChildLayer (go.transform, layer);
	}

	/// <summary>Puts everything under the transform on the layer.</summary>
	public static void SetChildLayer (Transform t, int layer)
	{
		foreach (Transform child in t) {
			child.gameObject.layer = layer;
			SetChildLayer (child, layer);
		}
	}
}
