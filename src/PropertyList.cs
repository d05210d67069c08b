using System;
using UnityEngine;

/// <summary>
/// A list of named texts kept as an asset (such as Resources "message"); the indexer gives the
/// text for a name.
/// </summary>
public class PropertyList : ScriptableObject
{
	[SerializeField]
	private string[] keys = new string[0];
	[SerializeField]
	private string[] values = new string[0];

	/// <summary>
	/// An unknown name gives null.
	/// </summary>
	public string this[string key]
	{
		get
		{
			int index = Array.IndexOf(keys, key);
			return index < 0 ? null : values[index];
		}
	}
}
