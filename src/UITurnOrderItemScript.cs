/*
 * One slot of the turn-order strip, which loads the unit and pilot pictures for its force by ID
 * and reports its force ID when clicked. The last requested ID for each kind is kept, so repeated
 * requests skip reloading. Stale loads leave the texture alone, and reactivation reloads whatever
 * was asked for while inactive.
 */
using UnityEngine;
using System.Collections;

public class UITurnOrderItemScript : MonoBehaviour 
{
  public enum TEX_KIND
  {
    TEX_UNIT,
    TEX_PILOT,
  }

 
	public System.Action<object> m_selectCB;

	private int m_forceId;
  /// <summary>
  /// Last requested IDs for each kind; -1 means none.
  /// </summary>
  private int textureUnitId = -1;
  private int texturePilotId = -1;

	public int ForceID
	{
		set{m_forceId = value;}
	}

	// Use this for initialization
	protected virtual void Start () 
	{
		UIButtonMessage		button = this.gameObject.GetComponent<UIButtonMessage>();
		// Routes clicks on this object to SelectCB by message name.
		button.functionName = "SelectCB";
		button.target = this.gameObject;
		button.trigger = UIButtonMessage.Trigger.OnClick;
	}

	void	SelectCB()
	{
    // Clicks are ignored while unit info, a conversation, a battle or an active dialog is showing,
    // or while the main UI is suspended.
    if (SceneMissionScript.Instance.m_isViewUnitInfo || SceneMissionScript.Instance.m_isConversation || SceneMissionScript.Instance.m_missionMainUI.Suspend || SceneMissionScript.Instance.IsPlayingBattle ||
      (SceneMissionScript.Instance.m_gameBoard.m_dialogObject != null && SceneMissionScript.Instance.m_gameBoard.m_dialogObject.gameObject.activeSelf == true))
    {
      return;
    }
		
		if(m_selectCB != null)
		{
			// The force ID is passed boxed as object.
			m_selectCB(m_forceId);
		}
	}

	public void LoadTexture(TEX_KIND kind, int unitId)
	{
    int textureId = 0;
    if (kind == TEX_KIND.TEX_UNIT)
    {
      textureId = textureUnitId;
    }
    else
    {
      textureId = texturePilotId;
    }
    // Stored before the load starts, so the load's callback can tell whether its ID is still
    // the one asked for.
    if (kind == TEX_KIND.TEX_UNIT)
    {
      textureUnitId = unitId;
    }
    else
    {
      texturePilotId = unitId;
    }
    // An unchanged ID skips reloading; while the object is inactive only the ID is stored, and
    // OnEnable loads it.
    if (gameObject.activeInHierarchy && textureId != unitId)
    {
      if (kind == TEX_KIND.TEX_UNIT)
      {
        // StopCoroutine with a new iterator matches no running load, so an earlier load may still
        // finish after this one; its callback then leaves the texture alone.
        StopCoroutine(LoadBackgroundTexture(kind, transform.Find("ms_thu").GetComponent<UITexture>(), unitId));
        StartCoroutine(LoadBackgroundTexture(kind, transform.Find("ms_thu").GetComponent<UITexture>(), unitId));
      }
      else
      {
        StopCoroutine(LoadBackgroundTexture(kind, transform.Find("Pilot").GetComponent<UITexture>(), unitId));
        StartCoroutine(LoadBackgroundTexture(kind, transform.Find("Pilot").GetComponent<UITexture>(), unitId));
      }
    }
	}

  public void DeletePilotTexture()
  {
    transform.Find("Pilot").GetComponent<UITexture>().mainTexture = null;
    // Resetting the ID lets the next pilot request load even for the same ID, and keeps OnEnable
    // from reloading one.
    texturePilotId = -1;
  }

  public int GetTextureUnitId()
  {
    // The last requested unit ID, which may not have finished loading.
    return textureUnitId;
  }

	private IEnumerator LoadBackgroundTexture(TEX_KIND kind, UITexture textureObject, int textureId)
  {
		// The old picture is cleared at once, so it does not show while the new one loads.
		textureObject.mainTexture = null;

    string assetUrl = string.Empty;
    if (kind == TEX_KIND.TEX_UNIT)
    {
      assetUrl = "card/mypage/mypage_";
    }
    else
    {
      assetUrl = "card/pilot/mypage/mypage_";
    }

    while (!Caching.ready)
    {
      yield return null;
    }


    UnityEngine.Events.UnityAction<object, ConnectResponceInfo> callback = (obj, info) =>
    {
      Texture2D newTexture = obj as Texture2D;
      // A load for an ID that is no longer the one asked for does not overwrite the texture.
      if (textureId != ((kind == TEX_KIND.TEX_UNIT) ? textureUnitId : texturePilotId)) return;
      textureObject.mainTexture = newTexture; 
    };

    string dataLossPath = (kind == TEX_KIND.TEX_UNIT) ? "Texture/Mission/Unit_thumbnail/0000" : "Texture/Mission/Pilot/100000";
    // IDs are padded to four digits, so unit 12 requests card/mypage/mypage_0012.png.
    yield return AssetManager.LoadCacheOrDownLoadObject(string.Format("{0}{1:0000}.png", assetUrl, textureId), 1, typeof(Texture), callback, null, "Image", dataLossPath);
  }

  private void OnEnable()
  {
    // Coroutines stop when the object is deactivated, so both pictures are requested again on each
    // enable.
    if (textureUnitId >= 0)
    {
      StopCoroutine(LoadBackgroundTexture(TEX_KIND.TEX_UNIT, transform.Find("ms_thu").GetComponent<UITexture>(), textureUnitId));
      StartCoroutine(LoadBackgroundTexture(TEX_KIND.TEX_UNIT, transform.Find("ms_thu").GetComponent<UITexture>(), textureUnitId));
    }
    if (texturePilotId >= 0)
    {
      StopCoroutine(LoadBackgroundTexture(TEX_KIND.TEX_PILOT, transform.Find("Pilot").GetComponent<UITexture>(), texturePilotId));
      StartCoroutine(LoadBackgroundTexture(TEX_KIND.TEX_PILOT, transform.Find("Pilot").GetComponent<UITexture>(), texturePilotId));
    }
  }
}
