/*
 * A UIButton that shows one Area's name and stage count and hands clicks to a
 * ChronicleState005Controller. Setting areaData rewrites both labels at once, so the label fields
 * and the area's stages must exist before it is assigned. The controller and defaultPosition are
 * set from outside. OnClick logs, then calls AreaClick with this button only when both the
 * controller and the area data are set.
 */
using UnityEngine;
using Evmelio.Api;
using Evmelio.Api.Events.Chronicle;

namespace Evmelio.Chronicle.State005
{
	public class AreaButton : UIButton
	{
		[SerializeField] private Area _areaData;
		
		private ChronicleState005Controller _controller;
		private float _defaultPosition;
		
		[SerializeField] private UISprite _sprite;
		[SerializeField] private UILabel _labelAreaName;
		[SerializeField] private UILabel _labelAreaCount;

		public Area areaData
		{
			set
			{
				this._areaData = value;
				this._labelAreaName.text = this._areaData.name;
				this._labelAreaCount.text = this._areaData.stages.Length.ToString();
			}

			get
			{
				return this._areaData;
			}
		}

		public ChronicleState005Controller controller
		{
			set
			{
				this._controller = value;
			}

			get
			{
				return this._controller;
			}
		}

		public float defaultPosition
		{
			set
			{
				this._defaultPosition = value;
			}

			get
			{
				return this._defaultPosition;
			}
		}


		public UISprite sprite
		{
			get { return this._sprite; }
		}






		public void OnClick()
		{
			Debug.Log("Click");
			Debug.Log(this._areaData);
			
			if (this._controller == null)
			{
				return;
			}
			
			if (this._areaData == null)
			{
				return;
			}
			this._controller.AreaClick(this);
		}

		






		protected override void OnInit()
		{
			base.OnInit();

			Debug.Log("Init");
		}
		
	}
}
