/*
 * Singleton debug menu whose static constructor logs once at type initialization.
 */
using UnityEngine;
using Evmelio.Common;

public class DebugMenu : SingletonMonoBehaviour<DebugMenu>
{
	static DebugMenu()
	{
		Debug.Log("Initialize DebugMenu");
	}		
}
