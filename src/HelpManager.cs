/*
 * Runs the help screen's buttons. Back pops one entry from the back-button stack, while the help
 * button clears the stack and opens the help web view. The two migration buttons set
 * MigrationfromMenuObject.fastState and load the Migration scene. The menu buttons hide this
 * screen and a second object, clear the back stack, and then hand over to CommonMenuManager.
 */
using Evmelio.Common;
using Evmelio.Migration;
using UnityEngine;

/// <summary>
/// トップ画面で、戦闘機解説などを出す設定全般.
/// </summary>
public class HelpManager :  MonoBehaviour 
{	
    [SerializeField]
    private UIPanel upperBarPanel;

    [SerializeField]
    /// <summary>
    /// メニューマネージャー
    /// </summary>
    protected CommonMenuManager commonMenuManager;

    [SerializeField]
    private GameObject helpObject;
	
	[SerializeField]
	private GameObject SceneChangeActiveFalseObject;

	public void OnBackButtonClick(UIButton uiButton_){

        BackButtonController.Instance.Pop();
        return;
    }
    
    public void OnBackButtonHelpClick(UIButton uiButton_){

        BackButtonController.Instance.Clear();
        LoadTargetControl.LoadTarget("webview:/help/") ;
    }

    #region 機種変更周りの処理


    /// <summary>
        /// 機種等変更の移行パスワードを確認するステートに移行
        /// </summary>
	public void ChangeStateMigrationPasswordInfo()
	{
        // Values 10 and 6 match the numbers InheritanceManager gives the State100 and State060
        // entries, and the enum values of the same names.
        MigrationfromMenuObject.fastState = 10;
        LoadTargetControl.LoadTarget("unity:Migration");
    }

    public void ChangeStateInheritanceInfo()
    {
        MigrationfromMenuObject.fastState = 6;
        LoadTargetControl.LoadTarget("unity:Migration");
    }
	#endregion
	

	public void OnHomeBtnClick(){
		HideHelpManager();
        commonMenuManager.OnHomeBtnClick();
        
	}
		
	public void OnGachaBtnClick(){
		HideHelpManager();
        commonMenuManager.OnGachaBtnClick();
        
	}

	public void OnMissionBtnClick(){
		HideHelpManager();
        commonMenuManager.OnMissionBtnClick();
	}

	public void OnDockBtnClick(){
		HideHelpManager();
        commonMenuManager.OnDockBtnClick();
	}
	
	public void OnMenuClick(){
		HideHelpManager();
        commonMenuManager.OnMenuClick();
	}

	/// <summary>
	/// The back stack is cleared before hiding, so a stale back entry cannot reopen help. The other
	/// object is hidden together with this one.
	/// </summary>
	private void HideHelpManager (){
		BackButtonController.Instance.Clear();
		this.gameObject.SetActive(false);
		SceneChangeActiveFalseObject.SetActive(false);
	}
}
