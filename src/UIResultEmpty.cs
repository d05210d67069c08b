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
			// The child's own tweens are replayed from their start; a child without any fades out.
			UITweener[] uit = transform.GetChild(i).GetComponents<UITweener>();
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
