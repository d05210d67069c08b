/*
 * Asks the player to confirm picking a high-rarity unit, choosing the message and the confirm
 * action from the loaded scene name. PopInit stores the object that carries the scene manager,
 * shows the popup and calls SetAction; the decision button runs the stored action and then closes.
 */
using UnityEngine;
using System;
using Evmelio.Common;

/// <summary>
/// SRチェック用ポップアップ
/// </summary>
public class SrChkPopScriptV2 : MonoBehaviour
{
    /// <summary>
    /// 表示状態かどうか
    /// </summary>
    private bool isShowing;
    
    /// <summary>
    /// Animatorコンポーネント
    /// </summary>
    public Animator animator;
    
    /// <summary>
    /// メッセージ
    /// </summary>
    [SerializeField]
    private UILabel checkText;
    
    /// <summary>
    /// アニメーションの起点
    /// </summary>
    [SerializeField]
    private GameObject messagePopPanel;
    
    /// <summary>
    /// Its scene manager component receives the confirmed selection; set only by PopInit.
    /// </summary>
    private GameObject getMethodObject;
    
    /// <summary>
    /// 決定時に実行されるメソッド
    /// </summary>
    private Action callBack;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_getMethodObject">_get method object.</param>
    public void PopInit(GameObject _getMethodObject)
    {
        this.getMethodObject = _getMethodObject;
        // The popup is shown here, not in Start.
        Toggle();

        // DockSale has no branch here, so in that scene the label keeps its prefab text, though
        // SetAction still wires a callback.
        if (Application.loadedLevelName == "DockPilotSale")
        {
            checkText.text = "SR以上のパイロットを選択しようとしています。\n本当にこのパイロットを除隊対象に加えますか？";
        }
        else if (Application.loadedLevelName == "DockMSMix")
        {
            checkText.text = "SR以上のMSを選択しようとしています。本当にこのＭＳを素材にして強化しますか？";
        }
        else if (Application.loadedLevelName == "DockPRMix")
        {
            checkText.text = "SR以上のパイロットを選択しようとしています。本当にこのパイロットを利用して強化しますか？";
        }

        SetAction();
    }


    /// <summary>
    /// 除隊確認用のポップアップにアクションをセット
    /// </summary>
    public void SetAction()
    {
        // Cleared first so calling SetAction again replaces the delegate instead of adding a
        // second one.
        callBack = null;
        // Scenes other than these four leave callBack null.
        if (Application.loadedLevelName == "DockSale")
        {
            this.callBack += () => this.getMethodObject.GetComponent<DockSaleSceneManager>().SelectMSIcon();
        }
        else if (Application.loadedLevelName == "DockPilotSale")
        {
            this.callBack += () => this.getMethodObject.GetComponent<DockPilotSaleSceneManager>().SelectMSIcon();
        }
        else if (Application.loadedLevelName == "DockMSMix")
        {
            this.callBack += () => this.getMethodObject.GetComponent<DockMSMixSceneManager>().SelectMSIcon_forSR();
        }
        else if (Application.loadedLevelName == "DockPRMix")
        {
            this.callBack += () => this.getMethodObject.GetComponent<DockPRMixSceneManager>().SelectMSIcon_forSR();
        }
    }

    /// <summary>
    /// ポップアップの表示/非表示を切り替える
    /// </summary>
    public void Toggle(){

        if (!isShowing){
            // 表示
            this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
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
    /// <param name="silent">Sound silent?</param>
    public void removeMenu(bool silent = false)
    {
        if (!silent)
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        }
        this.gameObject.transform.localPosition = new Vector3(1000, 0, 0);
        // Only messagePopPanel is destroyed; this object itself is just moved to local x 1000.
        Destroy(messagePopPanel);
    }

    /// <summary>
    /// 決定ボタンを押したときのアクション
    /// </summary>
    public void OnPressedDesitionBtn()
    {
        // callBack is null unless SetAction matched the scene, so this must only run in one of its
        // four scenes; the popup then closes with the close sound.
        this.callBack ();

        removeMenu();
    }
}
