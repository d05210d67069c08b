/*
 * Drives the gacha entry button. UpdateView caches the gacha list and the playable counts from the
 * user Index model and toggles the badge. OnBtnGashaClick reloads the gacha list from the latest
 * API response, closes other showing popups, resets the back-button stack and creates the popup.
 * The stored gashaPopup reference prevents a second popup while one exists. It compares equal to
 * null again once Unity destroys the popup object.
 */
using UnityEngine;
using Evmelio.Api.User;
using Evmelio.Api.Common;
using Evmelio.Manager;
using Evmelio.Common;
using FenvaTo;
using Evmelio.View;
using UnityEngine.SceneManagement;

/// <summary>
/// ガチャポップアップ(スクロールリストタイプに変更)
/// </summary>
public class GashaManager : BaseNGUIView
{
	/// <summary> ガチャポップアップの生成先 </summary>
	public GameObject foreground;

	/// <summary> 生成するガチャポップアップのプレハブ </summary>
	public GameObject gashaPopupPrefab;
	private GashaPopup gashaPopup;

	/** トップに表示するバッジ */
	public GameObject badgeObj;
	public UILabel badgeCnt;
	
	private bool webViewVisibility;
	private int playableGoldMSGasha;
	private int playableGoldPilotGasha;

	private Evmelio.Api.Common.Gacha[] _gachas;

	protected  override void OnDestroy()
	{
	}
	
	public override void UpdateView(object model_)
	{
		Index model = model_ as Index;

		Evmelio.Api.Common.GachaInfo info = model.gacha_info;

		_gachas = info.gachas;
		playableGoldMSGasha = info.playable_ms_count;
		playableGoldPilotGasha = info.playable_pilot_count;

		// バッジの表示状態を更新
		badgeObj.SetActive(this.playableGoldMSGasha > 0 || this.playableGoldPilotGasha > 0);
		
	}

	public void OnBtnGashaClick()
	{
		// The gacha list is re-read at click time, while the playable counts still come from the
		// last UpdateView call.
		Evmelio.Api.User.Index model = ApiManager.GetResponse<Evmelio.Api.User.Index>();
		this._gachas = model.gacha_info.gachas;

		// Clicks are ignored while any popup animation is playing.
		if (AbstractPopup.CheckIfPopupIsPlayingAnim())
		{
			return;
		}
		
		if (this.gashaPopup == null)
		{
			CloseOtherPopups();

			var sceneName = SceneManager.GetActiveScene().name;
			if (sceneName == "HomeScene")
			{
				SingletonMonoBehaviour<BackButtonController>.Instance.Clear();
			}
			else
			{
				SingletonMonoBehaviour<BackButtonController>.Instance.ClearFooter();
			}

			GameObject popup = NGUITools.AddChild(foreground, gashaPopupPrefab);
			popup.transform.localScale = Vector3.one;
			
			string scene = SceneManager.GetActiveScene().name;

			this.gashaPopup = popup.GetComponent<GashaPopup>();
			this.gashaPopup.ShowPopup(playableGoldMSGasha, playableGoldPilotGasha, this._gachas);
            if (scene != "WebView")
            {
                // In HomeScene the pushed key is "unity:HomeScene:GashaPopup". The WebView scene
                // pushes no back entry.
                SingletonMonoBehaviour<BackButtonController>.Instance.Push("unity:" + scene + ":" + this.gashaPopup.GetType().ToString());
            }
		}
	}

	#region Private
	private void CloseOtherPopups()
	{
		// FindObjectsOfType returns only active objects, and of those only the ones that are
		// showing get closed.
		AbstractPopup[] otherPopups = GameObject.FindObjectsOfType<AbstractPopup>();
		foreach (AbstractPopup popup in otherPopups)
		{
			if (popup.IsShowing)
			{
				popup.Close();
			}
		}
	}
	#endregion
}
