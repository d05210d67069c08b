using UnityEngine;

/// <summary>
/// Fades this overlay out and destroys it after 0.5 s so that the fades can finish first.
/// </summary>
public class UIResultEmpty : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	public void Close()
	{
		for(int i=0;i<transform.GetChildCount();i++)
		{
			// This picks up every UITweener in the scene, not just the ones under this object, and
			// replays each from its start.
			UITweener[] uit = (UITweener[])GameObject.FindObjectsOfType(typeof(UITweener));
			if(uit.Length > 0)
			{
				foreach(UITweener uii in uit)
				{
					uii.ResetToBeginning();
					uii.Play ();
				}
			}else{
				TweenAlpha.Begin(transform.GetChild(i).gameObject,0.2f,0);
			}
		}
		Destroy(this.gameObject,0.5f);
	}
}
