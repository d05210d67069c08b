using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 改造ステータス画面
/// </summary>
public class DockRemodelingParts : MonoBehaviour {
	/// <summary>
	/// ユニットフレームオブジェクト
	/// </summary>
	public GameObject msFrame;
	/// <summary>
	/// 名前
	/// </summary>
	public UILabel nameLabel;
	/// <summary>
	/// レアリティ
	/// </summary>
	public UISprite msFrameRarity;
	/// <summary>
	/// 射程
	/// </summary>
	public UISprite msFrameType;
	/// <summary>
	/// レベル
	/// </summary>
	public UILabel levelLabel;
	/// <summary>
	/// 経験値%
	/// </summary>
	public UILabel nextLevelLabel;
	/// <summary>
	/// 経験値バー
	/// </summary>
	public UISlider nextLevelBar;
	/// <summary>
	/// 攻撃力
	/// </summary>
	public UILabel attackLabel;
	/// <summary>
	/// 防御力
	/// </summary>
	public UILabel defenseLabel;
	/// <summary>
	/// 機動力
	/// </summary>
	public UILabel speedLabel;
	/// <summary>
	/// リミット
	/// </summary>
	public List<UISprite> limitList;
	/// <summary>
	/// 地形適合
	/// </summary>
	public UISprite fieldTypeSprite1;
	/// <summary>
	/// 地形適合2
	/// </summary>
	public UISprite fieldTypeSprite2;
	/// <summary>
	/// スキルパネル
	/// </summary>
	public List<SkillPanel> skillPanels;
	/// <summary>
	/// 改造パーツパネル
	/// </summary>
	public List<PartsPanel> partsPanels;
	/// <summary>
	/// 改造詳細テキスト
	/// </summary>
	public GameObject remodelingTextLabel;
	/// <summary>
	/// コスト
	/// </summary>
	public UILabel totalCost;
	/// <summary>
	/// 移動力
	/// </summary>
	public UILabel movementLabel;
	/// <summary>
	/// MSの数
	/// </summary>
	public GameObject msMixPanel;
}
