/*
 * Runs the level-up badge. Initialize places it, and the end of its alpha fade-in calls
 * OnFinished, which slides it to one of two positions and pulses it. Restart replays it from the
 * start.
 */
using UnityEngine;

public class UIResultLevelUp : MonoBehaviour 
{
	public Vector3[] position;
	Vector3 original_position;

	// Use this for initialization
	void Start () 
	{
		EventDelegate.Set( gameObject.GetComponent<TweenAlpha>().onFinished, OnFinished);
	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	public void OnFinished()
	{
		// A positive starting y picks position[0], otherwise position[1]. UIResultPilot places the
		// badge at -20, so it takes position[1].
		TweenPosition.Begin(gameObject, 0.2f, position[original_position.y > 0 ? 0 : 1]);
		gameObject.GetComponent<UISprite>().color = new Color(1, 1, 1, 0.5f);

		TweenAlpha uit = TweenAlpha.Begin(this.gameObject, 1, 1);
		uit.style = UITweener.Style.PingPong;
	}

	public void Initialize(Transform trs, float ofs_y)
	{
		original_position = new Vector3(0, ofs_y, transform.localPosition.z);

		transform.parent = trs;
		transform.localPosition = original_position;
		transform.localScale = Vector3.one;
	}

	public void Restart()
	{
		gameObject.GetComponent<UISprite>().color = new Color(1, 1, 1, 0);
		TweenAlpha.Begin(gameObject, 1, 1);

		transform.localPosition = original_position;
		transform.localScale = Vector3.one;
	}


}
