/*
 * Animates a loading indicator. Every 0.1 seconds the next sprite in boxSprite, cycling, is set
 * fully opaque and joins a fade list. Each sprite already in that list loses 0.2 alpha and leaves
 * once it reaches zero, giving a trailing fade. StopLoading destroys the whole object.
 */
using UnityEngine;
using System.Collections.Generic;

public class NowLoadingAction : MonoBehaviour {
	public List<UISprite> boxSprite;
	private int index;
	private List<UISprite> workBoxSPrite;
	private float updateIntervalTime = 0.1f;

	// Use this for initialization
	void Start () {
		StartLoading();
	}

	/*ロード開始(ロード画面表示時に呼び出してください)*/
	public void StartLoading()
	{
		index = 0;
		foreach (var v in this.boxSprite) {
			v.alpha = 0f;
		}
		workBoxSPrite = new List<UISprite>();
		InvokeRepeating("UpdateSprite", 0, updateIntervalTime);
	}

	private void UpdateSprite(){

		List<UISprite> deleteList = new List<UISprite> ();
		//フェードアウト時の処理
		foreach (var v in this.workBoxSPrite) {
			v.alpha -= 0.2f;
			if (v.alpha <= 0f) {
				deleteList.Add(v);
			}
		}
		//表示しなくなったSprite削除
		foreach (var v in deleteList) {
			if(v.alpha <= 0f) {
				workBoxSPrite.Remove(v);
			}
		}

		//表示する
		UISprite it = this.boxSprite[this.index++];
		it.alpha = 1f;
		if (this.boxSprite.Count <= this.index) {
			this.index = 0;
		}
		
		//これから表示する紙隔さを作業リストに追加
		workBoxSPrite.Add(it);
	}

	/*ロード終了時に呼び出してください*/
	public void StopLoading()
	{
		Destroy (gameObject);
	}
}
