/*
 * Draws the type icon at an icon's top-right. Without a special effect, it sets the unit's
 * range-type sprite every frame. With one, it swaps between "ico_type_sly" and the range-type
 * sprite once per whole second of level time. The sprite and data components are looked up on
 * first use and cached.
 */
using UnityEngine;
using Evmelio.Util;

/**
 * 機体一覧にてアイコン右上のタイプ描画を特別に処理するスクリプトです。
 */
public class DockUnitSpecialEffectController : MonoBehaviour {

	private UISprite _typeSprite;
	private DockIconUnitData _UnitData;
	private int _lastSecond;

	/// <summary>
	/// タイプ描画用のスプライトを取得するプロパティです.
	/// </summary>
	/// <value>The type sprite.</value>
	public UISprite TypeSprite{
		get{
			if (_typeSprite == null) {
				_typeSprite = transform.Find ("Type").GetComponent<UISprite> ();
			}
			return _typeSprite;
		}
	}

	public DockIconUnitData UnitData{
		get{
			if (_UnitData == null) {
				_UnitData = GetComponent<DockIconUnitData> ();
			}
			return _UnitData;
		}
	}

	void Update(){
		if (!UnitData.SpecialEffect) {
			this.TypeSprite.spriteName = ImageUtil.GetSpriteNameByRangeType(this.UnitData.MSType);
			return;
		}

		float time = Time.timeSinceLevelLoad;
		int nextSecond = Mathf.FloorToInt(time);

		// The sprite swaps only when the floored second changes; for example, going from 2.9 to
		// 3.0 triggers one swap.
		if (_lastSecond == nextSecond) {
			return;
		}
		_lastSecond = nextSecond;		

		if (TypeSprite.spriteName == "ico_type_sly") {
			TypeSprite.spriteName = ImageUtil.GetSpriteNameByRangeType (UnitData.MSType);
		} else {
			TypeSprite.spriteName = "ico_type_sly";
		}
	}
}
