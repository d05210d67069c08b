using UnityEngine;

public class TurnContainer : MonoBehaviour {
	public GameObject TurnNum;
	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// The string is the sprite name itself, so the atlas needs a sprite with exactly that name.
	/// </summary>
	public void ChangeTurnNum(string turn_num)
	{
		TurnNum.GetComponent<UISprite> ().spriteName = turn_num;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
