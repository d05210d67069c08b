using UnityEngine;
using Gamelogic.Grids;

/// <summary>
/// One hex of the battle map. It shows which side stands on it, an outline for the cells in
/// play, a path outline, a glow, and an effect when a unit appears on it. The sprites are the
/// prefab's children, set in the inspector.
/// </summary>
public class HexCell : MonoBehaviour
{
	[SerializeField] protected UILabel m_coordinatesLabel;	/// 座標表示
	[SerializeField] protected GameObject m_allySprite;		/// 味方マス
	[SerializeField] protected GameObject m_enemySprite;	/// 敵マス
	[SerializeField] protected GameObject m_outlineSprite;	/// 枠
	[SerializeField] protected GameObject m_pathOutlineSprite;	/// 移動経路の枠
	[SerializeField] protected GameObject m_glowSprite;		/// 光
	[SerializeField] protected GameObject m_hexEffectPrefab;	/// 出現エフェクト

	/// <summary>
	/// マスの座標
	/// </summary>
	public FlatHexPoint coordinates;

	/// <summary>
	/// Widget depth added to the effect, so it sorts with the cell's own widgets.
	/// </summary>
	public int m_HexEffectDepth;

	private OCC_TYPE m_occupant = OCC_TYPE.NOBODY;

	/// <summary>
	/// マスにいる陣営; the cell shows the side's colour.
	/// </summary>
	public OCC_TYPE Occupant
	{
		get { return m_occupant; }
		set
		{
			m_occupant = value;
			m_allySprite.SetActive(value == OCC_TYPE.ALLY);
			m_enemySprite.SetActive(value == OCC_TYPE.ENEMY);
		}
	}

	/// <summary>
	/// 移動計算上の陣営 (where units will stand once the planned moves are made)
	/// </summary>
	public OCC_TYPE CalcedOccupant { get; set; }

	/// <summary>
	/// 経路計算上の陣営
	/// </summary>
	public OCC_TYPE PathOccupant { get; set; }

	/// <summary>
	/// Path finding may pass a cell nobody stands on, by the planned moves when isUseCalced.
	/// </summary>
	public bool IsAccessible(bool isUseCalced)
	{
		return (isUseCalced ? CalcedOccupant : Occupant) == OCC_TYPE.NOBODY;
	}

	public bool OutlineOn
	{
		set { m_outlineSprite.SetActive(value); }
	}

	public bool PathOutlineOn
	{
		set { m_pathOutlineSprite.SetActive(value); }
	}

	public bool GlowOn
	{
		set { m_glowSprite.SetActive(value); }
	}

	/// <summary>
	/// Plays the appearance effect after the given delay in seconds; the effect is destroyed when
	/// its longest tween has finished.
	/// </summary>
	public float EffectOn
	{
		set
		{
			if ((value > 0f) && (gameObject.activeInHierarchy))
			{
				GameObject hexEffect = (GameObject)Instantiate(m_hexEffectPrefab);
				hexEffect.transform.parent = gameObject.transform;
				hexEffect.transform.localPosition = Vector3.zero;
				hexEffect.transform.localScale = Vector3.one;

				foreach (UIWidget child in hexEffect.transform.GetComponentsInChildren<UIWidget>())
				{
					child.depth += m_HexEffectDepth;
				}

				UITweener[] tweens = hexEffect.GetComponentsInChildren<UITweener>();
				float interval = 0f;
				foreach (UITweener tween in tweens)
				{
					tween.delay = value;
					tween.style = UITweener.Style.Once;
					tween.Play(true);
					tween.ResetToBeginning();
					if ((tween.duration + tween.delay) > interval)
					{
						interval = (tween.duration + tween.delay);
					}
				}

				Destroy(hexEffect, interval);
			}
		}
	}

	/// <summary>
	/// 全スプライトを消す
	/// </summary>
	public void AllSpritesOff()
	{
		m_allySprite.SetActive(false);
		m_enemySprite.SetActive(false);
		m_outlineSprite.SetActive(false);
		m_pathOutlineSprite.SetActive(false);
		m_glowSprite.SetActive(false);
	}

	/// <summary>
	/// 座標表示のテキスト
	/// </summary>
	public void SetText(string text)
	{
		m_coordinatesLabel.text = text;
	}
}
