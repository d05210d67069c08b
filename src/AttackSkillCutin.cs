/*
 * Shows a skill cut-in panel. Init fills the pilot and skill labels, picks an ally or enemy
 * background sprite, and splits the number after "Lv" in the skill name into a tens sprite and a
 * ones sprite before showing the object. Without a character file the panel shows at once and
 * hides after 4 seconds. Otherwise AssetManager loads the texture, and the load callback shows the
 * panel and hides it after 2 seconds. ActiveFalse is invoked by name, so both timers depend on
 * that method name.
 */
using UnityEngine;

public class AttackSkillCutin : MonoBehaviour {
	// キャラ名
	public UILabel _pilotName = null;
	// スキル名
	public UILabel _skillName = null;
	// キャラ画像
	public UITexture _CharactorImage = null;
	// 背景
	public UISprite _skillImage = null;
	//スキルレベル
	public UISprite _lv10 = null;
	public UISprite _lv1 = null;

	///<summary>
	///初期化
	/// charFileName = ファイル名
	/// pilotName    = パイロット名
	/// skillName    = スキル名
	/// isFriend     = 自分か敵か
	///</summary>
	public void Init(string charFileName, string pilotName, string skillName, bool isFriend){
		// プレイヤー名、スキル名の表示
		_pilotName.text = "";
		_skillName.text = "";

		if (!string.IsNullOrEmpty (pilotName)) {
			_pilotName.text = pilotName;
		}

		if (!string.IsNullOrEmpty (skillName)) {
			_skillName.text = skillName;
		}

		// 背景画像で敵味方を切り替える
		if (isFriend) {
			// 味方
			_skillImage.spriteName = "sk_window_player";
		} else {
			// 敵
			_skillImage.spriteName = "sk_window_enemy";
		}

		// スキルレベルの表示
		int lv = string.IsNullOrEmpty (skillName) ? -1 : skillName.IndexOf ("Lv");

		// lv is -1 for an empty name and 0 when the name begins with "Lv", so both cases show "-"
		// digits; in this branch the tens sprite's enabled flag keeps whatever an earlier call
		// set.
		if (lv <= 0) {
			_lv10.spriteName = "-";
			_lv1.spriteName = "-";
		} else {
			// Example "Slash Lv12": IndexOf gives 6, plus 2 is 8, so Substring yields "12" and the
			// tens sprite becomes "1" and the ones sprite "2"; the text after "Lv" must parse as
			// an integer or int.Parse throws.
			lv += "Lv".Length;
			int lvNum = int.Parse (skillName.Substring (lv));

			if (lvNum >= 10) {
				_lv10.spriteName = (lvNum / 10).ToString ();
				_lv10.enabled = true;
			} else {
				_lv10.enabled = false;
			}

			_lv1.spriteName = (lvNum % 10).ToString ();
		}

		// ファイル名が空の場合はキャラ画像を読み込まずに表示して、時間で消す
		if ( string.IsNullOrEmpty( charFileName) ) {

			this.gameObject.SetActive(true);
			// 4秒後に非表示にする
			this.CancelInvoke ();
			// CancelInvoke drops any ActiveFalse still pending from an earlier Init, so the
			// 4-second timer starts over.
			this.Invoke ("ActiveFalse", 4.0f);
			return;
		}

		//　ダミーのテクスチャ(キャラ画像)を表示
		UnityEngine.Events.UnityAction<object, ConnectResponceInfo> callback = (object obj, ConnectResponceInfo info) => {
			
			if( ConnectResponceInfo.STATUS_CODE.OK != info.statusCode ) {
				Debug.LogWarning("---------- LoadMetaData_CallBack error ----------");
				Debug.LogWarning("    statusCode:" + info.statusCode);
				Debug.LogWarning("    infoText:" + info.infoText);
			}
			
			if( null != obj ) {

				Texture tex = obj as Texture;
				
				_CharactorImage.mainTexture = tex;
				_CharactorImage.MakePixelPerfect();
			}

			this.gameObject.SetActive(true);
			// 2秒後に非表示にする
			this.Invoke ("ActiveFalse", 2.0f);

		};

		// The callback above logs a non-OK status but still shows the panel, and sets the texture
		// only when an object came back; obj is cast with as, so a non-Texture object leaves
		// mainTexture null.
		AssetManager.LoadCacheOrDownLoadObject(charFileName, AssetManager.AssetBundleNameToVersion(charFileName), typeof(Texture), callback, null, null, "Dummy/Battle/texture_dummy");
	}

	public void ActiveFalse(){
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Repeats the steps of the lambda in Init: log a non-OK status, set and size the texture if
	/// present, show the panel, then hide it after 2 seconds.
	/// </summary>
	private void OnCharactorImageLoaded(object obj, ConnectResponceInfo info) {

		// これはエラー
		if( ConnectResponceInfo.STATUS_CODE.OK != info.statusCode ) {
			Debug.LogWarning("---------- LoadMetaData_CallBack error ----------");
			Debug.LogWarning("    statusCode:" + info.statusCode);
			Debug.LogWarning("    infoText:" + info.infoText);
		}
		
		// テクスチャ設定
		if( null != obj ) {
			Texture tex = obj as Texture;
			
			_CharactorImage.mainTexture = tex;
			_CharactorImage.MakePixelPerfect();
		}
		this.gameObject.SetActive(true);
		// 2秒後に非表示にする
		this.Invoke("ActiveFalse", 2.0f);
	}
}
