/*
 * Base for every migration step. InheritanceManager sets stateNumber and toggles each step's
 * GameObject. On each enable the step's scroll view is reset. OpenFrontDialog and CloseFrontDialog
 * show or hide an optional overlay with the button sound. DialogModeOFF rearranges the step for
 * opening from the menu scene. OnSubmit and OnChange copy the active input's text into a caller's
 * string by reference.
 */
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Migration;
using System.Collections.Generic;
using UnityEngine;

public class InheritanceStateBase : MonoBehaviour
{
    /// <summary>
    /// InheritanceManager overwrites this with the step's list position, starting at 1, so a value
    /// set in the Inspector does not last.
    /// </summary>
    public int stateNumber;

    [SerializeField]
    private UIScrollView scrollView;

    /// <summary>
    /// フロント系ダイアログのオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject frontDialog;

    /// <summary>
    /// 閉じるボタンのスプライト
    /// 当該オブジェクトを無効にする際に使用
    /// </summary>
    [SerializeField]
    private UISprite closeButton;

    /// <summary>
    /// 各ステートのタイトル部
    /// 移動・再配列する際に使用
    /// </summary>
    [SerializeField]
    private UISprite stateTitleSprite;

    [SerializeField]
    /// <summary>
    /// ScrollView専用コンポーネントを格納しているオブジェクト
    /// 削除＞有効化を行う
    /// </summary>
    private GameObject scrollViewObject;

    [SerializeField]
    /// <summary>
    /// 表示位置や、スプライト関係をダイアログ化するために要把握なオブジェクト
    /// </summary>
    private List<GameObject> dialogModePopObjects;

    [SerializeField]
    /// <summary>
    /// 表示位置や状態をシーンに沿った状態にするために要把握なオブジェクト
    /// </summary>
    private List<GameObject> SceneModePopObjects;

    /// <summary>
    /// メニューシーンからのアクティベートがあった時の
    /// ダイアログ表示にするための処理
    /// </summary>
    public void DialogModeOFF()
    {
        // Each optional reference is null-checked, so a step can leave any of these unassigned.
        // The title is moved to y 460.
        if (closeButton != null)
        {
            closeButton.gameObject.SetActive(false);
        }

        if(stateTitleSprite != null)
        {
            stateTitleSprite.transform.localPosition = new Vector3(0f, 460, 0f);
        }

        if(scrollViewObject != null)
        {
            List<UIPanel> scrollComponent = new List<UIPanel>();
            scrollComponent.AddRange(scrollViewObject.GetComponents<UIPanel>());

            // Only acts when the object carries two or more UIPanel components. It destroys the
            // first and enables the second. With a single panel, as after one earlier call,
            // nothing changes.
            if(scrollComponent.Count > 1)
            {
                UnityEngine.Object.Destroy(scrollComponent[0]);
                scrollComponent[1].enabled = true;
                if (scrollView != null)
                {
                    scrollView.ResetPosition();
                }
            }
        }

        // The dialogModePopObjects list is hidden and the SceneModePopObjects list is shown.
        foreach (GameObject changeSceneModeObject in dialogModePopObjects)
        {
            changeSceneModeObject.SetActive(false);
        }

        foreach (GameObject changeDialogModeObject in SceneModePopObjects)
        {
            changeDialogModeObject.SetActive(true);
        }
    }

    /// <summary>
    /// Subclasses override this and call it first, so every step starts with its scroll view reset.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }
    }

    public virtual void OpenFrontDialog()
    {
        if (frontDialog != null)
        {
            // The sound plays only when a dialog is assigned, so a step without one stays silent.
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

            frontDialog.SetActive(true);
        }
    }

    public void CloseFrontDialog()
    {
        if (frontDialog != null)
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

            frontDialog.SetActive(false);
        }
    }


    #region InputDataCheckに伴うキーボード表出の処理
    /// <summary>
    /// 入力が確定されたら、タイピングされていた情報を
    /// こちらの文字列型へ格納する。
    /// </summary>
    public void OnSubmit(ref string memoryText)
    {
        // Reads UIInput.current, so it must be called from an input's submit or change event for
        // the value to belong to that input.
        memoryText = UIInput.current.value;
    }


    /// <summary>
    /// タッチBOX上をタッチすると動く。
    /// ダイレクトにメモリにデータを入れるパターン
    /// </summary>
    public void OnChange(ref string memoryText)
    {
        memoryText = UIInput.current.value;
    }
    #endregion
}
