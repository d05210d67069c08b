// Stands in for NGUI: the draw call; nothing is drawn here, so no draw call is ever made.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public Material dynamicMaterial { get; private set; }

	/// <summary>Lets go of every draw call; there are none.</summary>
	public static void ReleaseAll ()
	{
	}
}
