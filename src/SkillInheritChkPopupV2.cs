using UnityEngine;

/// <summary>
/// スキルのチェック用ポップアップ
/// </summary>
public class SkillInheritChkPopupV2 : MonoBehaviour {
	
	/// <summary>
	/// 状態
	/// </summary>
	private bool isShowing;

	/// <summary>
	/// アニメータ
	/// </summary>
	public Animator animator;
	
	/// <summary>
	/// スキル継承か強化が実行されるMixCheckPopScriptV2
	/// </summary>
	public MixCheckPopScriptV2 parentScript;
	
	/// <summary>
	/// スキル名のLabel
	/// </summary>
	public UILabel skillName;

	/// <summary>
	/// スキルの説明
	/// </summary>
	public UILabel skillExplain;
	
	/// <summary>
	/// アニメの起点
	/// </summary>
	public GameObject messagePopPanel;

	/// <summary>
	/// 詳細ポップアップのPanel
	/// </summary>
	public GameObject detailPopPanel;

	void Start () {
		Toggle();
	}

	/// <summary>
	/// Popの初期化
	/// </summary>
	/// <param name="_detailPopPanel">_detail pop panel.</param>
	public void PopInit(GameObject _detailPopPanel)
	{
		detailPopPanel = _detailPopPanel;
	}

	/// <summary>
	/// アニメーションを再生
	/// </summary>
	public void Toggle(){
		
		if(!isShowing){
			// 表示
			gameObject.transform.localPosition = new Vector3(0,0,0);
			animator.SetTrigger("start");
			isShowing = true;
		}else{
			// 非表示
			animator.SetTrigger("close");
			isShowing = false;
		}
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void removeMenu(){
		// 退避
		gameObject.transform.localPosition = new Vector3 (1000, 0, 0);
		// The whole message panel is destroyed, taking this popup with it when it sits under that
		// panel.
		Destroy(messagePopPanel);

		// 詳細ボタンを有効化
		detailPopPanel.transform.Find("Popup/DesitionBtn").GetComponent<UIButton>().isEnabled = true;
	}

	/// <summary>
	/// 決定ボタンが押された
	/// </summary>
	public void OnPressedDecisionBtn()
	{
		// 親スクリプトがある場合
		if(parentScript != null)
		{
			// Runs the mix with true, then the popup always closes below, even if parentScript is
			// null.
			parentScript.ExecuteMixing(true);
		}
		else
		{
			Debug.Log("Decision button was pressed too quickly!");
		}
		
		removeMenu();
	}

}
