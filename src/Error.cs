/*
 * Holds an error's title, link, code and message for serialization.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class Error
{
	public string error_title = System.String.Empty;
	public string link = System.String.Empty;
	public int error_code;
	/// <summary>
	/// Unlike title and link, this starts null.
	/// </summary>
	public string error_message;
}
