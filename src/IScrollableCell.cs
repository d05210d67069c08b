using UnityEngine;

/// <summary>
/// A cell that a scroll view generator makes and keeps.
/// </summary>
public interface IScrollableCell
{
}

/// <summary>
/// A scroll view cell that shows one value.
/// </summary>
public interface IScrollableCell<T>
{
	void SetValue (T value);

	T GetValue ();

	Transform GetTransform ();
}
