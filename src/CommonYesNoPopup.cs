/*
 * Loads a Yes/No confirmation prefab from Resources and fills in its labels and callbacks through
 * the static OpenPopup entry point. When the new instance starts, it plays a menu sound and fires
 * the animator's "start" trigger. Each button handler runs its stored callback, if one was given,
 * and then calls Delete. Delete plays the sound again, moves the popup out of view and destroys
 * the object tagged MessagePopPanel. The callback runs before the popup is removed, so anything it
 * opens appears while this popup still exists.
 */
using Evmelio.Common;
using System;
using UnityEngine;

public class CommonYesNoPopup : MonoBehaviour
{

    /// <summary>ポップアップ表示の際ロードするリソースのパス</summary>
    private static string RESOURCE_PATH = "Prefabs/Common/CommonYesNoPopup";

    /// <summary>アニメーター</summary>
    [SerializeField]
    private Animator _animator;

    /// <summary>メッセージテキスト</summary>
    [SerializeField]
    private UILabel _textLabel;

    /// <summary>サブテキスト</summary>
    [SerializeField]
    private UILabel _subTextLabel;

    /// <summary>最終確認YesボタンのテキストLabel</summary>
    [SerializeField]
    private UILabel _yesTextLabel;

    /// <summary>最終確認NoボタンのテキストLabel</summary>
    [SerializeField]
    private UILabel _noTextLabel;

    /// <summary>Yesが押された時のコールバック</summary>
    private Action _yesCallback;

    /// <summary>Noが押された時のコールバック</summary>
    private Action _noCallback;

    /// <summary>初期化処理</summary>
    private void Start()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
        _animator.SetTrigger("start");
    }

    /// <summary>ポップアップ削除</summary>
    public void Delete()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
        // Moving the popup 1000 units right in local space takes it out of view at once, because
        // this object itself is never passed to Destroy.
        this.transform.localPosition = new Vector3(1000, 0, 0);
        // FindGameObjectWithTag returns one active object carrying the tag, and removing that
        // object is what closes the popup.
        Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
    }

    /// <summary>Yesが押された時のイベント</summary>
    public void OnPressYesButton()
    {
        // With no Yes callback, pressing Yes only closes the popup.
        if (_yesCallback != null)
        {
            _yesCallback();
        }
        this.Delete();
    }


    /// <summary>Noが押された時のイベント</summary>
    public void OnPressNoButton()
    {
        // noCallback defaults to null in OpenPopup, so without one, No just closes the popup.
        if (_noCallback != null)
        {
            _noCallback();
        }
        this.Delete();
    }

    /// <summary>Yes/Noポップアップを開く</summary>
    /// <param name="text">テキスト</param>
    /// <param name="subText">サブテキスト</param>
    /// <param name="yesCallback">Yesを押した時のコールバック</param>
    /// <param name="noCallback">Noを押した時のコールバック</param>
    public static void OpenPopup(string text, string subText, Action yesCallback, Action noCallback = null, NGUIText.Alignment textAlignment = NGUIText.Alignment.Automatic, NGUIText.Alignment subTextAlignment = NGUIText.Alignment.Automatic, string yesText = "", string noText = "")
    {
        // ポップアップロード
        GameObject prefab = Resources.Load(RESOURCE_PATH, typeof(GameObject)) as GameObject;
        // The prefab root must carry CommonYesNoPopup. All fields below are assigned synchronously
        // here, so they are ready before Start runs.
        CommonYesNoPopup commonYesNoPopup = Instantiate(prefab).GetComponent<CommonYesNoPopup>();

        // ポップアップ設定
        commonYesNoPopup._textLabel.text = text;
        commonYesNoPopup._subTextLabel.text = subText;
        commonYesNoPopup._textLabel.alignment = textAlignment;
        commonYesNoPopup._subTextLabel.alignment = subTextAlignment;
        commonYesNoPopup._yesCallback = yesCallback;
        commonYesNoPopup._noCallback = noCallback;
        // A null or empty yesText keeps the label text already in the prefab; for example, yesText
        // "" leaves the default wording.
        if (!string.IsNullOrEmpty(yesText))
        {
            commonYesNoPopup._yesTextLabel.text = yesText;
        }
        if (!string.IsNullOrEmpty(noText))
        {
            commonYesNoPopup._noTextLabel.text = noText;
        }
    }
}
