/*
 * Base for unit icons: UpdateView records whether the given object is a different reference from
 * the stored unit and whether it is null or not a Unit, in which case it stores an empty Unit, so
 * _unit is never null afterwards.
 */
using UnityEngine;
using Evmelio.Api.Common;
using Evmelio.View;
using Evmelio.Event;

namespace Evmelio.DockV2.View
{
	public class BaseUnitIconView : BaseNGUIView
	{
		[SerializeField] protected UISprite _uiFrame;
		[SerializeField] protected UISprite _uiRarity;
		[SerializeField] protected UILabel _uiLabel;
		protected bool _dataChanged;
		protected bool _isNull;
		protected Unit _unit;

		protected override void OnDestroy()
		{
		}

		public override void UpdateView(object model_)
		{
			var unit = model_ as Unit;
			_dataChanged = ! object.ReferenceEquals(_unit, unit);
			_isNull = (unit == null);
			_unit = (_dataChanged) ? unit : _unit;
			_unit = (_isNull) ? new Unit() : _unit;
		}
	}
}
