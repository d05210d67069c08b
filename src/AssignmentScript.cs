using System;
using UnityEngine;
using Evmelio.Api.Common;

/// <summary>
/// レベルアップ時のポイント振り分け画面: shows how the level's points are split among energy,
/// attack and defense; the player may leave the split to the game, and Finish closes the screen.
/// </summary>
public class AssignmentScript : MonoBehaviour
{
	public GameObject m_mainPrefab;		/// 振り分け画面のプレハブ
	[HideInInspector]
	public GameObject m_main;			/// 振り分け画面
	protected GameUser m_response;		/// ユーザー情報 (param_point: 振り分けポイント、レベルアップ後の上部バーが持つ値)

	/// <summary>
	/// 画面を閉じた時
	/// </summary>
	public event Action OnFinishedEvent;

	protected virtual void Start()
	{
		m_response = new GameUser { param_point = UpperBarJSON.GetInstance().paramPoint };
		CreateMain();
	}

	protected virtual void CreateMain()
	{
		m_main = Instantiate(m_mainPrefab, transform, false);
	}

	/// <summary>
	/// おまかせボタン
	/// </summary>
	protected virtual void AddLeaveIt()
	{
		EnableAll(m_main.transform, false);
		PostLeaveIt();
	}

	/// <summary>
	/// Shows the split the game chose: the points go to energy, attack and defense in turn, so a
	/// remainder goes to energy first. 7 points give 3, 2 and 2.
	/// </summary>
	protected virtual void PostLeaveIt()
	{
		string[] names = new string[] { "PointEnegy", "PointAttack", "PointDeffense" };
		for (int i = 0; i < names.Length; i++)
		{
			int point = m_response.param_point / names.Length + (i < m_response.param_point % names.Length ? 1 : 0);
			m_main.transform.Find(names[i]).Find("LabelPoints").GetComponent<UILabel>().text = point.ToString();
		}
		EnableAll(m_main.transform, true);
	}

	/// <summary>
	/// root以下のボタンを全て有効・無効にする
	/// </summary>
	protected void EnableAll(Transform root, bool enable)
	{
		foreach (UIButton button in root.GetComponentsInChildren<UIButton>(true))
		{
			button.isEnabled = enable;
		}
	}

	/// <summary>
	/// 閉じる; listeners run at once and the screen goes 0.5 s later.
	/// </summary>
	public virtual void Finish()
	{
		Destroy(gameObject, 0.5f);
		if (OnFinishedEvent != null)
		{
			OnFinishedEvent();
		}
	}
}
