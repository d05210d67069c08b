/*
 * Dialog that plays a menu button sound and runs Toggle once on start, and destroys itself on
 * Close.
 */
using UnityEngine;
using Evmelio.Common;

/// <summary>
/// 組織ボーナスダイアログ.
/// </summary>
public class OrganizationBonusDialog : MonoBehaviour 
{
    private bool isShowing;

    private void Start()
    {
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

    	Toggle();
    }

	/// <summary>
	/// 表示と非表示を切り替える処理
	/// </summary>
    public void Toggle()
    {
        if (!this.isShowing) {
            // Showing places the dialog at x=2000 locally; the hide branch only clears the flag
            // and does not move it.
            gameObject.transform.localPosition = new Vector3(2000.0f, 0.0f);
            this.isShowing = true;
        } else {
            this.isShowing = false;
        }
    }

	/// <summary>
	/// ポップアップのクリア処理．
	/// </summary>
    public void Close()
    {
        GameObject.Destroy(gameObject);
    }
}
