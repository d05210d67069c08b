/*
 * Test that loads dummy my-page JSON from Resources at start. It draws a button that spawns the
 * popup prefab showing the news entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class TestPopupAnimation : MonoBehaviour {
	readonly float ORIGIN_SCREEN_WIDTH = 640;
	readonly float ORIGIN_SCREEN_HEIGHT = 1136;

	readonly float BUTTON_WIDTH = 300;
	readonly float BUTTON_HEIGHT = 200;

	public GameObject popupPrefab;

	IList newsList;
	IList eventList;
	IList campaignList;
	IList gachaList;

	// Use this for initialization
	void Start () {
		SetForDev();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnGUI(){
		// Sizes scale against a screen 1136 pixels high. For example, at height 568 the scale is
		// 0.5, giving a 150×100 button centred horizontally whose lower half lies below the
		// screen.
		float scale = (float)Screen.height/ORIGIN_SCREEN_HEIGHT;
		if (GUI.Button (new Rect(Screen.width/2 - BUTTON_WIDTH*scale/2, Screen.height - BUTTON_HEIGHT*scale/2, BUTTON_WIDTH*scale, BUTTON_HEIGHT*scale), "Popup!")) {
			GameObject popup = Instantiate(popupPrefab) as GameObject;
			NewsPopup popopScr = popup.GetComponent<NewsPopup>();
			// The news list is serialized back to JSON so it can be decoded into typed News
			// objects.
			popopScr.Show("News", Evmelio.Api.Utils.DecodeJson<Evmelio.Api.Common.News[]>(Json.Serialize(newsList)));
		}
	}

	void SetForDev() {
		object dataRes = Resources.Load("Dummy/MyPage/mypage_dummy", typeof(TextAsset));
		TextAsset json = (TextAsset)dataRes;
		Debug.Log(json.text);

		var data = Json.Deserialize(json.text) as IDictionary;
		newsList = data["news"] as IList;
	}
}
