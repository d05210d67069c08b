/*
 * Builds a popup that shows one skill's name, level, description and progress to the next level.
 * SetSkillData stores the values, then Start slides the popup in through Toggle and builds a
 * single detail row from them. removeMenu hides the popup, reactivates the panel handed to PopInit
 * and destroys itself.
 */
using UnityEngine;
using System;
using Evmelio.Common;

/// <summary>
/// スキル詳細ポップアップ
/// </summary>
public class SkillDetailPopupScriptV2 : MonoBehaviour {

    #region field

	public string user_unit_id;

	/// <summary>
	/// Starts false, so the first Toggle call, made in Start, shows the popup.
	/// </summary>
	private bool isShowing;

	public Animator animator;

	public SkillDetailIconV2 skillDetailPrefab;

    // スキル
    [SerializeField]
    private string skillName;

    [SerializeField]
    private string skillLevel;

    [SerializeField]
    private string skillExp;

    [SerializeField]
    private string skillExplain;

    [SerializeField]
    private GameObject popupObject;

    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private UIScrollView scrollView;

	private GameObject detailPopup;

    #endregion

    #region method
    
	public void PopInit(GameObject _detailPopup)
    {
		detailPopup = _detailPopup;
	}

    private void Start() {
		Toggle();
		// スキルの詳細を表示する
		SetSkillDetail();
	}

	/// <summary>
	/// Reads the stored fields once, from Start, so SetSkillData or the inspector must fill them
	/// first; a null skillName builds no row.
	/// </summary>
	private void SetSkillDetail() {
		// スキルがある場合
		if(skillName != null) {
			// Setting parent keeps the world transform and so changes localScale; the saved prefab
			// scale is written back right after.
			SkillDetailIconV2 skillDetail = Instantiate(skillDetailPrefab) as SkillDetailIconV2;
			Vector3 tmp_scale = skillDetail.transform.localScale;
			skillDetail.transform.parent = grid.transform;
			skillDetail.transform.localScale = tmp_scale;
			
			// スキル名と、Lv を表示する
			skillDetail.skillNameLabel.text = skillName + "Lv." + skillLevel;
			// スキルの説明
			skillDetail.skillExplainLabel.text = skillExplain;

			// スキルの経験値がある場合
			if(!String.IsNullOrEmpty(skillExp)) {
				
				// 使用する経験値
				double needExp = Math.Pow(Int32.Parse(skillLevel),2)*10 + 1;
				// 次のレベルまで
				double nextLevel = needExp - Int32.Parse(skillExp);
				// 現在の経験値
				int expInt = Int32.Parse(skillExp);

				// 次のレベルのバーの幅を計算
                skillDetail.skillNextLevelBar.value = (float)(expInt/needExp);

				// With skillLevel "3" and skillExp "40", needExp is 3²×10+1 = 91, the bar gets
				// 40/91 ≈ 0.44 and this label shows 51; Int32.Parse throws on a non-numeric level
				// or experience.
				skillDetail.nextSkillLabel.text = nextLevel.ToString();
			}

			// グリッドをリポジション
			grid.Reposition();

			scrollView.ResetPosition();
		}
	}

	// 渡されたスキルデータを保持する
	public void SetSkillData(string skillName, string skillLevel, string skillExp, string skillExplain) {
		this.skillName = skillName;
		this.skillLevel = skillLevel;
		this.skillExp = skillExp;
		this.skillExplain = skillExplain;
	}


	/// <summary>
	/// ポップアップの表示/非表示を切り替える
	/// </summary>
	public void Toggle(){
		
		if(!isShowing){
			// 表示
			this.popupObject.transform.localPosition = new Vector3(0,0,0);
			this.animator.SetTrigger("start");
			isShowing = true;
		}else{
			// 非表示
			this.animator.SetTrigger("close");
			isShowing = false;
		}
	}
	
	/// <summary>
	/// Removes the menu.
	/// </summary>
	public void removeMenu(){
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		popupObject.transform.localPosition = new Vector3 (1000, 0, 0);
		// PopInit must have supplied detailPopup before this runs.
		detailPopup.SetActive(true);
		Destroy (this.gameObject);
	}

	#endregion
}
