/*
 * Attack part of a unit icon. Its UpdateElement override is empty, so passing a unit leaves the
 * icon unchanged.
 */
using UnityEngine;
using Evmelio.Common;
using Evmelio.Api.Common;

namespace Evmelio.DockV2.Element {
	public class UnitIconAttackElement : BaseUnitIconElement {

		/// <summary>
		/// デフォ値（推奨値外）
		/// </summary>
		private const string	FORMAT			= "{0}";

		//================================================
		// 更新
		//================================================
		public override void UpdateElement(Unit unit_) {
		}
	}
}
