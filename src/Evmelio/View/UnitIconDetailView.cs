/*
 * Extends the unit icon with labels for name, level, attack and defense, filled after the base
 * class has set the texture and sprites.
 */
using Evmelio.Api.Common;
using UnityEngine;

namespace Evmelio.View {
	/// <summary>
	/// Unit icon detail view.
	/// </summary>
	public class UnitIconDetailView: UnitIconView {
		[SerializeField]
		protected UILabel _uiName;
		[SerializeField]
		protected UILabel _uiLevel;
		[SerializeField]
		protected UILabel _uiAtk;
		[SerializeField]
		protected UILabel _uiDef;

		/// <summary>
		/// 初期化用
		/// このデータで表示を更新する
		/// </summary>
		/// <param name="model_">Model.</param>
		public override void UpdateView(object model_) {
			// A null model returns early and leaves the previous labels and sprites as they were.
			if (model_ == null) {
				return;
			}
			Evmelio.Api.Common.Unit _unit = model_ as Evmelio.Api.Common.Unit;
			base.UpdateView(_unit);
			_uiName.text = _unit.ms_name;
			// For example, level 12 with a max of 50 shows "12/50".
			_uiLevel.text = string.Format("{0}/{1}", _unit.level, _unit.max_level);
			_uiAtk.text = _unit.attack.ToString();
			_uiDef.text = _unit.defense.ToString();
		}
	}
}
