/*
 * Popup that, on Awake, moves itself under the UIPanel with the highest depth and anchors to it,
 * so it draws in front. Its Cancel and Retry handlers raise the matching event and then destroy
 * the popup after a short delay.
 */
using UnityEngine;
using System.Collections;

public class ConnectionErrorDialog : MonoBehaviour
{
	public event System.EventHandler OnCacnelButtonClicked;
	public event System.EventHandler OnRetryButtonClicked;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void Awake ()
	{
		// Needs at least one UIPanel in the list; the first one is the starting candidate.
		UIPanel topPanel = UIPanel.list [0];
		
		//一番手前にあるパネルを検索
		foreach (UIPanel p in UIPanel.list) {
			// Strict comparison, so on equal depths the earlier panel in the list wins.
			if (topPanel.depth < p.depth) {
				topPanel = p;
			}
		}
		
		Debug.Log ("Popup attached to " + topPanel.name);
		
		//検索したパネルの子オブジェクトにする
		transform.parent = topPanel.transform;
		transform.localScale = Vector3.one;
		// The anchor's container is set before enabling it, so it lays out against the chosen
		// panel.
		GetComponent<UIAnchor> ().container = topPanel.gameObject;
		GetComponent<UIAnchor> ().enabled = true;
	}
	
	// Cancelボタンを押した時の処理
	public void OnCancelButtonClick ()
	{
		if (OnCacnelButtonClicked != null) {
			OnCacnelButtonClicked (this, System.EventArgs.Empty);
		}
		StartCoroutine (SelfDestruct ());
	}
	
	// Retryボタンを押した時の処理
	public void OnRetryBUttonClick ()
	{
		if (OnRetryButtonClicked != null) {
			OnRetryButtonClicked (this, System.EventArgs.Empty);
		}
		StartCoroutine (SelfDestruct ());
	}
	
	// 処理が終了したら自身を削除する
	IEnumerator SelfDestruct ()
	{
		// Destruction waits 0.3 seconds after the event handlers have run.
		yield return new WaitForSeconds (0.3f);
		Destroy (gameObject);
	}
}
