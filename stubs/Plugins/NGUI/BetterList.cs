// Stands in for NGUI: the list that lays its items bare as a buffer and a size.
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
	/// <summary>The items; only the first 'size' are in the list.</summary>
	public T[] buffer;
	public int size = 0;

	public void Add (T item)
	{
		if (buffer == null || size == buffer.Length) System.Array.Resize (ref buffer, buffer == null ? 32 : buffer.Length * 2);
		buffer [size++] = item;
	}

	public IEnumerator<T> GetEnumerator ()
	{
		for (int i = 0; i < size; i++) yield return buffer [i];
	}

	IEnumerator IEnumerable.GetEnumerator () { return GetEnumerator (); }
}
