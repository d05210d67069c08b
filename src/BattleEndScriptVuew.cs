/*
 * Ends a battle on a tap. init adds a screen-sized BoxCollider so a click anywhere reaches
 * OnClick, which starts the BattleEnd coroutine. BattleEnd plays the complete animation, fades the
 * BGM, then reads BattleTransitionManager's static state to choose where to go next. The
 * destination is the WebView page or a reload of the scene for a WebView battle, the scene the
 * battle came from, the Battle scene for a further round, or the mission board's end callback.
 * Before leaving a last round it frees textures, pooled objects and unused assets, and the object
 * destroys itself when the coroutine ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Tutorial;

// バトル終了時の処理を行うスクリプト
public class BattleEndScriptVuew : MonoBehaviour {

	// バトルが終わる前に次の波へ進んだり、バトル終了の判定に入らないようにするフラグ
	private bool onceBattleEnd = false;

	//Shutter Animationスクリプト
	public TweenPosition leftShutter = null;
	public TweenPosition rightShutter = null;
	public TweenPosition topShutter = null;
	public TweenPosition downShutter = null;

	private string _url = string.Empty;

	public void init(string url)
	{
		// With a tutorial shutter proxy set, the shutter panels are neither checked nor placed;
		// only the collider, the flag and the URL are set.
		if (null != BattleTransitionManager.ShutterProxy) {

			//コリライダ取得
			BoxCollider coverBox = this.gameObject.AddComponent<BoxCollider> ();
			coverBox.size = new Vector3 (Screen.width, Screen.height, 0);

			onceBattleEnd = false;
			_url = url;

			return;

		}

		//シャッターアニメーションでもいけるように
		if (null == leftShutter || null == rightShutter || null == topShutter || null == downShutter) {

			// If any shutter is unassigned and no proxy is set, init stops here without adding the
			// collider or storing the URL.
			return;
		}

		onceBattleEnd = false;

		//url保持
		_url = url;

		//コリライダ取得
		BoxCollider box = this.gameObject.AddComponent<BoxCollider>();
		box.size = new Vector3(Screen.width, Screen.height, 0);

		//シャッターの配置
		int h = Screen.height;
		int w = Screen.width;

		// Each panel sits 50 units past half the screen; e.g. a 1280x720 screen gives halfW 690
		// and halfH 410. from and to are both set to the new position, so a played tween holds the
		// panel still until they are changed.
		int halfW = w / 2 + 50;
		int halfH = h / 2 + 50;

		rightShutter.transform.localPosition = new Vector3 (halfW, -39, 0);
		rightShutter.from = rightShutter.transform.localPosition;
		rightShutter.to = rightShutter.transform.localPosition;

		leftShutter.transform.localPosition = new Vector3 (-halfW, 31, 0);
		leftShutter.from = leftShutter.transform.localPosition;
		leftShutter.to = leftShutter.transform.localPosition;


		topShutter.transform.localPosition = new Vector3 (0, halfH,0);
		topShutter.from = topShutter.transform.localPosition;
		topShutter.to = topShutter.transform.localPosition;


		downShutter.transform.localPosition = new Vector3(0, -halfH,0);
		downShutter.from = downShutter.transform.localPosition;
		downShutter.to = downShutter.transform.localPosition;


	}

	// 画面クリックで終了の判定に入る
	#region バトル終了
	void OnClick (){
		
		// コルーチンバトル終了開始
		StartCoroutine (BattleEnd());
	}
	#endregion

	IEnumerator BattleEnd(){

		// onceBattleEnd makes repeated taps harmless: only the first call gets past this check
		// until init resets the flag.
		if (onceBattleEnd) {
			// 終了処理に入っていたら戻る
			yield break;
		}

		onceBattleEnd = true;

		Evmelio.Common.SingletonMonoBehaviour<Evmelio.Manager.Battle.DisplayManager>.Instance.PlayBattleCompleteAnimation();

		yield return new WaitForSeconds (0.5f);

		// 音声をフェードアウト
		SoundManager.Instance.FadeOutBGM(1.0f, null);

		// Webviewからのバトルであればシーン切替
		if(BattleTransitionManager.IsFromWebView)
		{
			// RoundIndex equals RoundMax once FetchBattleData has handed out the last log, so this
			// branch is the final round.
			if(BattleTransitionManager.RoundIndex == BattleTransitionManager.RoundMax)
			{
				Evmelio.Controller.Battle.BattleController.ClearTexturesImmediate();
				Evmelio.Manager.Battle.ObjectPoolManager.ClearAllObjects();
				yield return Resources.UnloadUnusedAssets();
				System.GC.Collect();

				// _url, stored by init, is appended to WebViewController.Host to form the page to
				// load.
				WebViewController.LoadingURL = WebViewController.Host + _url;
				Application.LoadLevelAsync("WebView");
			}
			else
			{
				//生きているオブジェクトから落ちたキャラのオブジェクトを消す
				//戦闘終了時点で生きているオブジェクトリスト取得
				var splitStr = new[]{ ":" };
				var splitParamStr = new[]{ "," };

				//バトルログ取得
				var battleLogs = BattleTransitionManager.GetBattleLogs();
				var currentBattleLog = BattleTransitionManager.GetCurrentBattleLog();

				var removeUnitIdList = new List<int>();
				
				////オブジェクトがこの戦闘で存在するかチェック
				for (var i = 0; i < currentBattleLog.object_list.Length; i++)
				{
					// Each entry is split at its first ":" into a kind and a comma list whose
					// fourth field is the unit id; e.g. "k:a,b,c,17" gives id 17 and key "p17". An
					// entry with no ":" or with fewer than four fields throws here.
					var objStr = currentBattleLog.object_list[i];
					var objKinds = objStr.Split(splitStr, 2, StringSplitOptions.None);

					var objPramData = objKinds[1].Split(splitParamStr, StringSplitOptions.None);
					var id = int.Parse(objPramData[3]);
					var key = string.Format("p{0}", id);
					var isAlive = false;

					//ウェーブアセットを走査
					for (var j = 0; j < battleLogs.Length; j++)
					{
						////戦闘アセットを走査
						var battleLog = battleLogs[j];
						// A fresh dictionary holds each log's ids, and the scan stops at the first
						// log that contains the key.
						var objDic = new Dictionary<string, int>();

						for (var k = 0; k < battleLog.object_list.Length; k++)
						{
							objStr = battleLog.object_list[k];
							objKinds = objStr.Split(splitStr, 2, StringSplitOptions.None);
							var kind = objKinds[0];
							objPramData = objKinds[1].Split(splitParamStr, StringSplitOptions.None);
							var pid = int.Parse(objPramData[3]);
							// Each round's object_list is keyed by unit id, the same form as the
							// lookup key.
							objDic[string.Format("p{0}", pid)] = pid;
						}

						//オブジェクトが含まれているかチェック
						if (objDic.ContainsKey(key))
						{
							isAlive = true;
							break;
						}
					}

					if (!isAlive)
					{
						// Ids that appear in none of the scanned logs are collected in
						// removeUnitIdList.
						removeUnitIdList.Add(id);
					}

				}

				//生きてるか死んでるかわかったのでシーンを終了するタイミングでメモリ開放処理
				Evmelio.Controller.Battle.BattleController.ClearTexturesImmediate();
				Evmelio.Manager.Battle.ObjectPoolManager.ClearAllObjects();
				yield return Resources.UnloadUnusedAssets();
				System.GC.Collect();

				//次のステージへ
				Application.LoadLevel(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			}
		} else if (!string.IsNullOrEmpty(BattleTransitionManager.FromScene)) {

			if (BattleTransitionManager.RoundIndex == BattleTransitionManager.RoundMax) {
				//メモリをクリアしながら元のシーンに戻る.
				Evmelio.Controller.Battle.BattleController.ClearTexturesByLifeSpan();
				//オブジェクトプールをクリア
				Evmelio.Manager.Battle.ObjectPoolManager.ClearObjectsByLifeSpan();

				// tutorail用のシャッター処理
				if(null != BattleTransitionManager.ShutterProxy)
				{
					// The tutorial shutter's callback hands FromScene to the tutorial manager; the
					// coroutine does not wait for it and goes straight on to DestroyImmediate.
					BattleTransitionManager.ShutterProxy.ShutterClose(() => {
						TutorialNewManager.OnFinishBattleTutorial(BattleTransitionManager.FromScene);
					}, true, true, true);
				}
				else
				{
					yield return Resources.UnloadUnusedAssets();
					System.GC.Collect();

					// Unused assets are released and a collection runs before LoadTarget moves
					// back to FromScene.
					LoadTargetControl.LoadTarget(BattleTransitionManager.FromScene, false, false, true);

				}

			} else {
				Application.LoadLevel("Battle");
			}
		} else {

			if (BattleTransitionManager.RoundIndex != BattleTransitionManager.RoundMax)
			{
				// This branch destroys the object itself and exits, so the shared DestroyImmediate
				// below is skipped.
				Application.LoadLevel("Battle");
				UnityEngine.Object.DestroyImmediate(this.gameObject);
				yield break;
			}else{
				//戦術実行を終了する
				SceneMissionScript.Instance.IsPlayNormalBattle = false;
				// The coroutine waits for the board's BattleEndCB coroutine to finish before
				// freeing memory.
				yield return StartCoroutine(SceneMissionScript.Instance.m_gameBoard.BattleEndCB());

				//メモリを解放する
				yield return Resources.UnloadUnusedAssets();
				System.GC.Collect();
			};

		}
		// Reached by every path except the early exits, so the object and its collider are removed
		// once the ending work has been started.
		UnityEngine.Object.DestroyImmediate (this.gameObject);
	} // BattleEnd
}
