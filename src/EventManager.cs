using UnityEngine;

/// <summary>
/// Home-screen event button and its event panel. The badge shows how many events are unread.
/// </summary>
public class EventManager : MonoBehaviour
{
	public GameObject bannerPanel;		// イベントバナー
	public GameObject buttonPanel;		// イベントボタン
	public GameObject eventPanel;		// イベント一覧
	public GameObject badgeObj;
	public UILabel badgeCnt;

	public bool IsShow { get; private set; }

	public void Show()
	{
		eventPanel.SetActive(true);
		IsShow = true;
	}

	public void Dissmiss()
	{
		eventPanel.SetActive(false);
		IsShow = false;
	}

	/// <summary>
	/// With no unread event the badge is hidden.
	/// </summary>
	public void SetBagdeCount(int count)
	{
		badgeCnt.text = count.ToString();
		badgeObj.SetActive(count > 0);
	}
}
