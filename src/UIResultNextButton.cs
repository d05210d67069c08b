using UnityEngine;

/// <summary>
/// Holds no logic; it only marks the next button object.
/// </summary>
public class UIResultNextButton : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
