/*
 * Fills the two terms-of-service pages from a Terms API response and lets the user page between
 * them. OnEnable registers a one-shot listener and starts the request. OnResponse groups the
 * returned entries by text_id: entries with type below 10 fill the first-page items, and the rest
 * fill the single second-page item. SceneViewInit turns the dialog layout into a full-scene layout
 * and waits one frame before resetting the scroll views. The page and close handlers each play the
 * menu sound first.
 */
using UnityEngine;
using Evmelio.Manager;
using Evmelio.Api.User;
using Evmelio.Api.Common;
using System.Collections.Generic;

public class TermsOfServiceManager : MonoBehaviour {

	[SerializeField]
	private List<TermsOfServiceItem> tearmsOfServiceItems;

	[SerializeField]
	private TermsOfServiceItem secondPageItems;

	[SerializeField]
	private List<GameObject> pages;

	[SerializeField]
	private GameObject closeButton;

	[SerializeField]
	private GameObject scenedModeObject;

	[SerializeField]
	private List<GameObject> dialogModeObjects;

	[SerializeField]
	private List<UIAnchor> anchors;

	[SerializeField]
	private GameObject titleObject;

	void OnEnable()
	{
		// The listener is added before the request starts, and OnResponse removes it, so each
		// enable handles a single response.
		ApiManager.AddResponseListener<Terms>(OnResponse);
		ApiManager.StartRequest<Terms>(null, null, true, true, false, true, null, true);
	}

	protected void OnResponse(ResponseBase _response)
	{
		ApiManager.RemoveResponseListener<Terms>(OnResponse);

		var response = _response as Terms;
		// For every entry, all entries that share its text_id are collected, so one text_id can
		// supply a body and several link strings to the same item.
		foreach (var id in response.term){
			if (id.type < 10){
				var body = string.Empty;
				var include_link = new List<string>();
				var link = new List<string>();
				var include_link_offset = new List<int>();

				foreach (var value in response.term){
					if (id.text_id == value.text_id){
						switch (value.type){
						// Types 1 and 5 both set the body; if a text_id has more than one such
						// entry, the last one read wins.
						case 1 :
						case 5 :
							body = value.text;
							break;
						case 2 :
							include_link.Add(value.text);
							break;
						case 3 :
							link.Add(value.text);
							break;
						case 4 :
							link.Add(value.text);
							break;
						}
					}
				}
				// text_id is 1-based. For example, text_id 3 fills item index 2 and passes item
				// index 1 as the preceding item; text_id 1 has no predecessor and passes null.
				if (id.text_id <= 1){
					tearmsOfServiceItems[(id.text_id - 1)].SetTexts(body, include_link, link, include_link_offset, null);
				}else{
					tearmsOfServiceItems[(id.text_id - 1)].SetTexts(body, include_link, link, include_link_offset, tearmsOfServiceItems[(id.text_id - 2)]);
				}
			}else{
				var body = string.Empty;
				var link = new List<string>();
				var include_link = new List<string>();
				var include_link_offset = new List<int>();
				foreach (var value in response.term){
					if (id.text_id == value.text_id){
						// Only types 11 (body) and 12 (link) are read for the second page; any
						// other type is ignored.
						switch (value.type){
						case 11 :
							body = value.text;
							break;
						case 12 :
							link.Add(value.text);
							break;
						}
					}
				}
				secondPageItems.SetTexts(body, link, include_link, include_link_offset, null);
			}
		}

		// After filling, the view always returns to the first page, whatever page was showing
		// before.
		pages[0].SetActive(true);
		pages[1].SetActive(false);
	}

	public void CloseDialog()
    {
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		Destroy(gameObject);
    }

	public void NextPange(){
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
        pages[0].SetActive(false);
		pages[1].SetActive(true);
	}

	public void BackPange(){
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		pages[0].SetActive(true);
		pages[1].SetActive(false);
	}

	public void SceneViewInit(Camera _camera){
		StartCoroutine(SceneViewInitCoroutine(_camera));
	}

	private System.Collections.IEnumerator SceneViewInitCoroutine(Camera _camera)
	{
		//1f待たないと兄弟オブジェクト間の順序が入れ替わるのでちゃんと確認するように

		closeButton.SetActive(false);
		// Dialog-only elements such as the close button are hidden, because the scene supplies its
		// own navigation.
		foreach( var id in dialogModeObjects) {
			id.SetActive(false);
		}

		scenedModeObject.gameObject.SetActive(true);

		// The sign of i flips on each anchor, so offsets alternate +18, -18, +18 pixels across the
		// list.
		var i = 1;
		foreach(var id in anchors){
			id.uiCamera = _camera;
			id.pixelOffset = new Vector2(18*i, 0);
			id.enabled = true;
			i *= -1;
		}

		titleObject.transform.localPosition = new Vector3(0,440,0);
		foreach(var id in pages){
			var panelArray = new List<UIPanel>();
			panelArray.AddRange(id.GetComponents<UIPanel>());
			// When a page carries two UIPanel components, the first is removed and the second is
			// enabled, so only one panel drives the page.
			if(panelArray.Count > 1){
				Destroy(panelArray[0]);
				panelArray[1].enabled = true;
			}
			id.transform.localPosition = new Vector3(0,50,0);
		}

		// Waits one frame so the layout changes above take effect before the scroll views
		// recompute their positions.
		yield return null;
		foreach(var id in pages){
			id.GetComponent<UIScrollView>().ResetPosition();
		}
	}

}
