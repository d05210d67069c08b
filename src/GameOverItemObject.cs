/*
 * Holds a message string and a sprite name, both set through the constructor.
 */
using UnityEngine;
using Evmelio.Manager;

public class GameOverItemObject
{
	public string m_message;
	public string m_spriteName;
	
	public GameOverItemObject(string message, string spriteName)
	{
		m_message = message;
		m_spriteName = spriteName;
	}
	
}
