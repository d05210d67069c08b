/*
 * A menu entry whose target string picks the action taken on click. The click disables the
 * collider to block repeat taps. Only paths that stay on screen re-enable it: a quality choice or
 * cancelling cache clear. Coin-shop targets open payment, "exwebview:" targets load directly, and
 * two "unity:" targets open dialogs. Any other target first closes showing popups and loads once
 * they have closed. MenuManager tweens BackgroundSize, whose setter resizes the background sprite.
 */
using UnityEngine;
using System.Collections;
using Evmelio.Common;
using Evmelio.Dialog;
using FenvaTo;

public class MenuButton : MonoBehaviour {
  public string target;
  public UISprite background;
  public UIWidget widget;
  private Vector2 backgroundSize;
  public UIDialogScript prefab_cach_clear_dialog;
  public UIButton button;
  public UILabel label;

  public Vector2 BackgroundSize {
    get { return backgroundSize; }
    set {
      backgroundSize = value;
      // Components are truncated to int, so (224.9, 72) gives a width of 224.
      background.width = (int)value.x;
      background.height = (int)value.y;
    }
  }

  public bool Enabled {
    get { return button.isEnabled; }
    set {
      button.isEnabled = value;
      // Plays the label's TweenAlpha forward when enabling and in reverse when disabling, so the
      // label must carry a TweenAlpha.
      label.GetComponent<TweenAlpha>().Play(value);
    }
  }

  // Use this for initialization
  void Awake () {
    if(background != null) {
      // Keeps the sprite's authored size; without a background the size stays zero.
      backgroundSize = new Vector2(background.width, background.height);
    }
  }
  
  // Update is called once per frame
  void Update () {
	
  }

  void OnClick() {
    SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), AudioClipLoader.Instance);
    GetComponent<Collider>().enabled = false;

    // Checked first and matched by substring, so any target containing these paths goes to
    // payment.
    if(target.Contains("/shop/coin/iphone") || target.Contains("/shop/coin/android")) {
      LoadTargetControl.LoadTarget ("unity:Payment");       
      return;
    }
    
    if(target.StartsWith("exwebview:"))
    {
      LoadTargetControl.LoadTarget(target);
      return;
      
    }
    else if(target == "unity:quality_setting")
    {
      // Each choice looks up its quality name in QualitySettings.names. When no name matches, the
      // level is left as it is, but the frame rate and prefs are still written.
      DialogQualitySetting dialog = DialogManager.Open<DialogQualitySetting>();
        dialog.onHigh = (DialogBase d) => {
          DialogManager.Close<DialogQualitySetting>();
          string qualityHigh = GameConfig.VALUE_QUALITY_SETTING_HIGH;
          for(int i = 0;i < QualitySettings.names.Length;i++) {
            if(QualitySettings.names[i] == qualityHigh) {
              QualitySettings.SetQualityLevel(i);
              break;
            }
          }
          PlayerPrefs.SetInt(GameConfig.KEY_APPLICATION_TARGET_FRAME_RATE, GameConfig.VALUE_APPLICATION_FPS_HIGH);
          PlayerPrefs.SetString(GameConfig.KEY_QUALITY_SETTING, GameConfig.VALUE_QUALITY_SETTING_HIGH);
          Application.targetFrameRate = GameConfig.VALUE_APPLICATION_FPS_HIGH;
          GetComponent<Collider>().enabled = true;
       };
      dialog.onNormal = (DialogBase d) => {
          DialogManager.Close<DialogQualitySetting>();
          string qualityNormal = GameConfig.VALUE_QUALITY_SETTING_NORMAL;
          for(int i = 0;i < QualitySettings.names.Length;i++) {
            if(QualitySettings.names[i] == qualityNormal) {
              QualitySettings.SetQualityLevel(i);
              break;
            }
          }
          PlayerPrefs.SetInt(GameConfig.KEY_APPLICATION_TARGET_FRAME_RATE, GameConfig.VALUE_APPLICATION_FPS_NORMAL);
          PlayerPrefs.SetString(GameConfig.KEY_QUALITY_SETTING, GameConfig.VALUE_QUALITY_SETTING_NORMAL);
          Application.targetFrameRate = GameConfig.VALUE_APPLICATION_FPS_NORMAL;
          GetComponent<Collider>().enabled = true;
      };
      // The option not in effect is drawn in its disabled colour; any frame rate other than 60
      // counts as normal.
      if (Application.targetFrameRate == GameConfig.VALUE_APPLICATION_FPS_HIGH)
      {
        dialog.uiNormalButton.defaultColor = dialog.uiNormalButton.disabledColor;
      }else{
        dialog.uiHighButton.defaultColor = dialog.uiHighButton.disabledColor;
      }
      return;
    }else if(target == "unity:cache_clear") {
      UIDialogScript dialog_script = Instantiate(prefab_cach_clear_dialog) as UIDialogScript;
      // OK runs ClearCache, which ends at login and leaves the collider off. Cancel re-enables the
      // collider and destroys the dialog after 0.2 s.
      dialog_script.OpenMessageBoxDialog
        ("キャッシュをクリアすると、\nすべてのデータを再ダウンロードします。\n十分な時間の確保及び、\nwi-fi環境での実施をお勧めします。", (() => {
        StartCoroutine(this.ClearCache());
      }),
        (() => {
        GetComponent<Collider>().enabled = true;
        Destroy(dialog_script.gameObject, 0.2f);
      }));
      return;
    }
    
    AbstractPopup popup = ClosePopup();
    // The load waits for onClosed. If several popups were showing, all of them close, but only the
    // last one found gets the callback.
    if(popup != null) {
      popup.onClosed += () => {
        LoadTargetControl.LoadTarget(target);
      };
    } else {
      LoadTargetControl.LoadTarget(target);
    }
  }

  public void SetTarget(string target) {
    this.target = target;
  }

  public string GetTarget() {
    return target;
  }

  private IEnumerator ClearCache()
  {
    LoadingManager.Instance.ShowClearCacheIndicator();
    // The indicator stays up for at least one second plus one fixed step before the cache is
    // cleaned.
    yield return new WaitForSeconds(1f);
    yield return new WaitForFixedUpdate();
    // CleanCache returns false while the cache is in use; this is logged, and the flow still goes
    // to login.
    if(!Caching.CleanCache()) {
      Debug.LogError("キャッシュが使用されているためキャッシュをクリアできませんでした。");
    }
    LoadingManager.Instance.DissmissClearCacheIndicator();
    LoadTargetControl.LoadTarget("unity:Login");  
  }

  private AbstractPopup ClosePopup() {
    var basePopups = FindObjectsOfType<AbstractPopup>();
    AbstractPopup activePopup = null;
    foreach(var basePopup in basePopups) {
      if(basePopup.IsShowing) {
        basePopup.Close();
        activePopup = basePopup;
      }
    }
    return activePopup;
  }
}
