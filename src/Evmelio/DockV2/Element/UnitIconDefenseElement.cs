/*
 * Defense part of a unit icon. UpdateElement only calls the base method, which does nothing, so
 * the icon is left unchanged by any unit.
 */
using UnityEngine;
using Evmelio.Common;
using Evmelio.Api.Common;

namespace Evmelio.DockV2.Element {
	public class UnitIconDefenseElement : BaseUnitIconElement {
		/// <summary>
		/// デフォ値（推奨値外）
		/// </summary>
		private const string	FORMAT	= "{0}";

		//================================================
		// 更新
		//================================================
		public override void UpdateElement(Unit unit_) {
			base.UpdateElement(unit_);
		}
	}
}
