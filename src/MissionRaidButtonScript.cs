using UnityEngine;
using Evmelio.ApiData;
using Evmelio.Manager;
using Evmelio.View;

/// <summary>
/// ミッション選択画面-ミッションボタンのスクリプト
/// </summary>
public class MissionRaidButtonScript : MissionButtonScript
{
	/// <summary>
	/// Must match the method name UpdateTimeRest exactly, because InvokeRepeating and CancelInvoke
	/// look the method up by this string.
	/// </summary>
	const string INVOKE_UPDATE_REST_TIME = "UpdateTimeRest";
	
	// スプライト
	const string SPRITE_RAID_KNOWN = "stage_raid";
	const string SPRITE_RAID_UNKNOWN = "stage_raid_f";
	
	Vector3 LABEL_LEVEL_POS = new Vector3(135f, 42f, 0);
	
	/// <summary>
	/// ミッションボタン
	/// </summary>
	public UIButton btnBackground;
	
	/// <summary>
	/// ステージ名ラベル
	/// </summary>
	public UILabel lbStageName;
	
	//ミッションLVラベル
	public UILabel lbMissionLevel;
	
	/// <summary>
	/// レイドBPラベル
	/// </summary>
	public UILabel lbBp;
	
	/// <summary>
	/// 残り時間ラベル
	/// </summary>
	public UILabel lbRestSec;
	
	/// <summary>
	/// レイドボスを格納するゲームオブジェクト
	/// </summary>
	public GameObject goRaidIconGroup;
	
	/// <summary>
	/// レイドボスのプレファブ
	/// </summary>
	public GameObject pfRaidIconView;
	
	/// <summary>
	/// 時間計算をするためのストップウオッチ
	/// </summary>
	System.Diagnostics.Stopwatch _stopWatch = null;
	
	/// <summary>
	/// 表示データと実際の時間とのズレ
	/// </summary>
	System.TimeSpan _timerOffset;
	
	/// <summary>
	/// 残り時間
	/// </summary>
	System.TimeSpan _timeRest;
	
	/// <summary>
	///時間差分
	/// </summary>
	System.TimeSpan _difSpan;
	
	/// <summary>
	/// 現在の合計秒数
	/// </summary>
	double _currentTotalSeconds  = 0;
	
	/// <summary>
	/// 最後の合計秒数
	/// </summary>
	double _lastTotalSeconds = 0;
	
	/// <summary>
	/// レイドボスのアイコンビューをキャッシュするための配列
	/// </summary>
	RaidIconView[] _raidIconViewList = null;
	
	int _userMissionRaidId = 0;
	int _useBp = 0;
	
	RaidBossInfoData[] _raidBossInfoDataList;
	
	/// <summary>
	/// Stops the repeating countdown so UpdateTimeRest is not invoked on a destroyed button.
	/// </summary>
	void OnDestroy()
	{
		CancelInvoke();
	}

	public override void SetRaidId(int id)
	{
		_userMissionRaidId = id;
	}
	
	public override void ToNext()
	{
		base.ToNext();
		
		// 使うパラメータを登録しておく
		TitleSceneScript.mUserMissionRaidId = _userMissionRaidId;
		TitleSceneScript.mRequiredBp = _useBp;
		TitleSceneScript.mRaidBossInfoData = _raidBossInfoDataList;
		// A raid id of 0 is taken to mean no raid has been started on this stage yet.
		TitleSceneScript.mIsFirstRaid = _userMissionRaidId == 0;
	}
	
	/// <summary>
	/// データ表示
	/// </summary>
	public override void UpdateView(object model)
	{
		// Anything that is not a StageInfo is ignored, and the view keeps its previous contents.
		if (model == null || !(model is StageInfo)) {
			return;
		}
		
		// ステージ情報のキャッシュ
		_stageInfo = model as StageInfo;
		
		// ステージデータをレイドステージデータに変換する
		StageRaidInfo model2 = _stageInfo as StageRaidInfo;
		
		// The cast above yields null for a StageInfo that is not a StageRaidInfo, so the stage
		// must really be a raid stage to get past this line.
		stage_id = model2.stage_id;
		_useBp = model2.use_bp;
		
		//ステージ番号ラベルの設定
		Transform tfEpView = transform.Find("Label_ep");
		tfEpView.GetComponent<UILabel>().text = string.Format("{0:00}", stage_id);
		
		// 残り時間の設定
		_timeRest = new System.TimeSpan(0, 0, model2.rest_sec);
		// ストップウォッチの初期化
		_stopWatch = new System.Diagnostics.Stopwatch();
		// ステージ名の設定
		lbStageName.text = model2.stage_name;
		
		//ミッションレベルラベルの設定
		lbMissionLevel.text = string.Format("{0}",model2.mission_level);
		
		// BPの設定
		lbBp.text = string.Format("-{0}", model2.use_bp);
		
		// NEWマークの設定
		IsNew(model2.is_new);
		
		// 宇宙/戦地の表示切り替え
		IsGround(_stageInfo.field <= 1);
		// Field 0 shows both the ground and space parts, field 1 shows only ground, and field 2
		// shows only space.
		IsSpace(_stageInfo.field == 0 || _stageInfo.field == 2);
		
		// 残り時間が無いかの確認
		_currentTotalSeconds = _timeRest.TotalSeconds;
		
		// 残り時間がある場合
		if (0 < _currentTotalSeconds) {
			// 文字色は引き続き赤
			lbRestSec.color = new Color32(255, 100, 0, 255);
			// 最終の秒数を更新
			_lastTotalSeconds = _currentTotalSeconds;
			// 残り時間の定期更新をInvoke関数に登録
			InvokeRepeating(INVOKE_UPDATE_REST_TIME, 0, 1f);
			// ストップウォッチを起動
			_stopWatch.Start();
		}
		// 残り時間がないので表示を00:00:00にする
		else {
			// When rest_sec is 0 or negative, no countdown is started and the label stays at
			// 00:00:00.
			lbRestSec.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
		}
		
		// レイドボスのデータがある場合
		if (null != model2.raids) {
			
			// ループ終端数を取得
			int idx = 0, max = model2.raids.Length;
			_raidBossInfoDataList = new RaidBossInfoData[max];
			
			//レベル表示時のレイドスプライトの場所変更
			btnBackground.normalSprite = SPRITE_RAID_KNOWN;
			lbMissionLevel.transform.localPosition = LABEL_LEVEL_POS;
			goRaidIconGroup.SetActive(true);
			UIGrid objgrid = goRaidIconGroup.GetComponent<UIGrid>();
			// アイコンコンテナの生成
			if (null == _raidIconViewList || _raidIconViewList.Length < max) {
				// Icon views are created when needed; the cache grows when a later call has more
				// raids than before.
				idx = (null == _raidIconViewList) ? 0 : _raidIconViewList.Length;
				System.Array.Resize(ref _raidIconViewList, max);
				
				for (; idx < max; ++idx) {
					GameObject raidboss = NGUITools.AddChild(goRaidIconGroup, pfRaidIconView);
					_raidIconViewList[idx] = raidboss.GetComponent<RaidIconView>();
				}
			}
			
			RaidBossInfoData d = null;
			for (idx = 0; idx < max; ++idx) {
				RaidBoss m = model2.raids[idx];
				d = new RaidBossInfoData();
				
				d.enemy_id = m.raid_boss_id;
				d.enemy_level = m.raid_level.ToString();
				d.enemy_name = m.raid_boss_id.ToString();
				d.is_destroyed = m.hp == 0 ? 1 : 0;
				// Each icon is paired with the raid at the same index, so the grid must keep
				// insertion order (sorting None below).
				_raidIconViewList[idx].gameObject.SetActive(true);
				_raidIconViewList[idx].UpdateView(m);
				_raidBossInfoDataList[idx] = d;
			}
			for (; idx < _raidIconViewList.Length; ++idx) {
				_raidIconViewList[idx].gameObject.SetActive(false);
			}
			//sorting none Raidgrid
			objgrid.sorting = UIGrid.Sorting.None;
			objgrid.Reposition();
			
		}
		//レイドがいないステージ
		else {
			goRaidIconGroup.SetActive(false);
		}
	}
	
	/// <summary>
	/// 時間表示を更新
	/// </summary>
	void UpdateTimeRest()
	{
		// 該当スパンを算出
		_difSpan = _timeRest.Subtract(_stopWatch.Elapsed + _timerOffset);
		// The remaining time is the server rest time minus local elapsed time and the offset. For
		// example, 3600s minus 10s elapsed minus a 2s offset gives 3588s, shown as 00:59:48.
		_currentTotalSeconds = _difSpan.TotalSeconds;
		
		// Redraws only when the value changed, and the same check keeps stopping the timer to a
		// single pass.
		if (_currentTotalSeconds != _lastTotalSeconds) {
			lbRestSec.text = string.Format("{0:D2}:{1:D2}:{2:D2}", _difSpan.Hours, _difSpan.Minutes, _difSpan.Seconds);
			// 最終の合計秒数を更新
			_lastTotalSeconds = _currentTotalSeconds;
			
			// Past zero the span goes negative, so the label is clamped to 00:00:00 and the
			// repeating invoke is stopped.
			if (_currentTotalSeconds <= 0) {
				CancelInvoke(INVOKE_UPDATE_REST_TIME);
				lbRestSec.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
			}
		}
		
	}
	
	/// <summary>
	/// データ表示と実際の時間とのズレを登録
	/// </summary>
	/// <param name='ts'>Ts.</param>
	public override void SetTimerOffset(System.TimeSpan ts)
	{
		_timerOffset = ts;
	}
	
	/// <summary>
	/// アイテムの回収状況を描画
	/// </summary>
	/// <param name='itemRecovered'>recovered.</param>
	public override void SetItemsRecoveredDisplay(bool[] itemRecovered)
	{
		// eventmissionのみ実装しお
	}
	
	/// <summary>
	/// アイテムの回収状況を取得
	/// </summary>
	/// <returns>The items recovered display.</returns>
	public override bool[] GetItemsRecoveredDisplay()
	{
		// eventmissionのみ実装しお
		bool[] bl = new bool[4];
		// Always four false entries, because raid stages do not track item recovery.
		return bl;
	}

	/// <summary>
	/// アイテムの回収状況を削除
	/// </summary>
	public override void RemoveItemsRecoveredDisplay()
	{
		// 実装しお
	}

	/// <summary>
	/// 子に持っているすべてのパーツオブジェクトを表示
	/// </summary>
	public override void ShowItemsRecoveredDisplay()
	{
		// 実装しお
	}

}
