/*
 * Drives the event-mission camera: left-button drags pan a target transform within a map box, with
 * momentum that coasts after release, while pressing on a unit instead draws a path to the hex
 * under the cursor. BeginMove stores a unit and callback and tweens the target to that unit.
 * MoveDecided, from Space or a button, hands the chosen hex to the callback and switches to
 * following the unit. Tweens and following both lock out dragging and momentum through
 * IsCameraLimited. Each LateUpdate pins the camera at a fixed local offset aimed at the target.
 */
using Evmelio.Common;
using Evmelio.Manager;
using Gamelogic.Grids;
using UnityEngine;
using DG.Tweening;
using Holoville.HOTween;

namespace Evmelio.Mission
{
	public class EventMissionMoveController : MonoBehaviour
	{
		public delegate void MoveDecidedCallback(FlatHexPoint targetPoint);

		[SerializeField]
		protected Transform Target;
		public BoxCollider MapBound;
		public float CameraY = 400f;
		public float CameraZ = -800f;
		public float momentumAmount = 0.4f;

		public float DragSpeed = 0.5f;
		public float CameraFollowSpeed = 10f;

		protected Camera _camera;
		protected bool _isTweening = false;
		protected bool _isCameraFollwing = false;

		protected Vector2 _momentum = Vector2.zero;

		private MoveDecidedCallback _moveDecidedCB = null;
		private SpriteForce _followingSF = null;

		protected bool _initialized = false;

		private HexCell _clickedCell;
		/// <summary>
		/// True while a tween runs or a unit is followed; Drag returns early and Update skips
		/// momentum while it holds.
		/// </summary>
		public bool IsCameraLimited {
			get {
				return _isTweening || _isCameraFollwing;
			}
		}

		private Vector3 _curDragPos;
		private FlatHexPoint _curClickedPoint;

		private SpriteForce _curClickedUnit;
		private bool _unitClicked = false;

		/// <summary>
		/// Must run after Start, since Start clears _initialized; until then UpdateInput ignores
		/// all input.
		/// </summary>
		public void Initialize()
		{
			_camera = GetComponent<Camera>();
			_initialized = true;
		}

		public void BeginMove(SpriteForce sf,  MoveDecidedCallback cb)
		{
			_isCameraFollwing = false;
			_moveDecidedCB = cb;
			_followingSF = sf;
			_isTweening = true;

			// Kills any running DOTween on Target so the new move doesn't fight an older one;
			// dragging stays blocked until the 0.5-second tween completes.
			Target.DOKill();
			Target.DOMove(sf.transform.position,0.5f ).OnComplete(() => {
				_isTweening = false;
			});
		}

		/// <summary>
		/// 버튼에서 호출하도록.
		/// </summary>
		public void MoveDecided()
		{
			// Does nothing unless a hex has been picked by dragging from a unit and BeginMove
			// supplied a callback.
			if(_clickedCell == null || _moveDecidedCB == null)
			{
				return;
			}

			_isCameraFollwing = true;
			_isTweening = false;
			Target.DOKill();
			var targetPoint = GridsManager.Instance.Vector3ToFlatHexPoint(_clickedCell.transform.position);
			_moveDecidedCB(targetPoint);
			// Clearing the callback makes later confirms do nothing until BeginMove is called
			// again; _clickedCell is kept.
			_moveDecidedCB = null;
		}

		public void FollowUnit(SpriteForce sf)
		{
			_isTweening = false;
			Target.DOKill();
			
			_isCameraFollwing = true;
			_followingSF = sf;
		}

		public void MoveToTarget(Vector3 pos, float time = 0.5f)
		{
			_isCameraFollwing = false;
			_isTweening = true;
			Target.DOKill();
			Target.DOLocalMove(pos, time).SetEase(Ease.OutCirc).OnComplete(() => {
				_isTweening = false;
			});
		}

		public void SetCameraTarget(Vector3 position, float pan, float time)
		{
			_isCameraFollwing = false;
			_isTweening = true;

			HOTween.To(Target, time, new TweenParms ()
				.Prop ("position", position)
				.Ease (EaseType.EaseOutCirc)
				.OnComplete (x => {
					_isTweening = false;
				}));

			// A positive pan animates the field of view to that value over the same time; zero or
			// less leaves it unchanged.
			if(pan > 0f) HOTween.To (_camera, time, "fieldOfView", pan, false, EaseType.EaseOutCirc, 0.0f);
		}

		void Start()
		{
			_initialized = false;
		}

		private bool InBounds(Vector3 pos)
		{
			return MapBound.bounds.Contains(pos);
		}

		private void Drag(Vector2 delta)
		{
			if(IsCameraLimited)
				return;
			
			// Inverts the screen delta so the map moves with the pointer; e.g. delta (10, 0) with
			// deltaTime 0.02 and DragSpeed 0.5 moves the target by -0.1 on x.
			var realDelta = Vector2.Scale(delta, -Vector3.one);
			var offset = Target.position + new Vector3(realDelta.x, 0f, realDelta.y) * Time.deltaTime * DragSpeed;
			// Adds 0.67 × 0.01 × momentumAmount of the delta to momentum; with the default 0.4
			// that is 0.00268 × realDelta per call.
			_momentum = Vector2.Lerp(_momentum, _momentum + realDelta * (0.01f * momentumAmount), 0.67f);
			// A move that would leave MapBound is dropped and momentum cleared, so coasting can't
			// push past the edge either.
			if (InBounds(offset))
			{
				Target.transform.position = offset;
			}
			else
			{
				_momentum = Vector2.zero;
			}
		}

		private void UpdateDragMomentum()
		{
			var delta = RealTime.deltaTime;

			// Coasts only while the button is up and momentum exceeds 0.01; otherwise momentum
			// still decays toward zero.
			if (!Input.GetMouseButton(0) && _momentum.magnitude > 0.01f)
			{
				var expPos = NGUIMath.SpringDampen(ref _momentum, 9f, delta);
				var offset = Target.transform.position + new Vector3(expPos.x, 0f, expPos.y);
				if (InBounds(offset))
				{
					Target.transform.position = offset;
				}
				else
				{
					_momentum = Vector2.zero;
				}
			}
			else
			{
				NGUIMath.SpringDampen(ref _momentum, 9f, delta);
			}
		}

		private void UpdateCameraFollowing()
		{
			// Moves a fraction deltaTime × CameraFollowSpeed of the way each frame, e.g. about
			// 0.16 at 60 fps with speed 10; needs a unit set by BeginMove or FollowUnit.
			var pos = Vector3.Slerp(Target.position, _followingSF.transform.position, Time.deltaTime * CameraFollowSpeed);
			Target.position = pos;
		}

		private bool GetCurPointFromMouse(out FlatHexPoint point)
		{

			RaycastHit tempCellHit;
			var ray = _camera.ScreenPointToRay(Input.mousePosition);
			// The mask 1 << 9 limits hits to physics layer 9; trigger colliders count as hits.
			if(Physics.Raycast(ray, out tempCellHit, float.PositiveInfinity, 1 << 9, QueryTriggerInteraction.Collide))
			{
				// 스테이지에 체크
				point = GridsManager.Instance.Vector3ToFlatHexPoint(tempCellHit.point);
				return true;
			}
			
			// On a miss the point is the default FlatHexPoint and false is returned.
			point = new FlatHexPoint();
			return false;
		}

		private void UpdateInput()
		{
			if(_initialized == false)
				return;

			if (Input.GetMouseButtonDown(0))
			{
				_curDragPos = Input.mousePosition;
				RaycastHit tempCellHit;
				// 스테이지에 체크
				var ray = _camera.ScreenPointToRay(Input.mousePosition);
				if(Physics.Raycast(ray, out tempCellHit, float.PositiveInfinity, 1 << 9, QueryTriggerInteraction.Collide))
				{
					// 스테이지에 체크
					var cell = GridsManager.Instance.Vector3ToFlatHexPoint(tempCellHit.point);
					_curClickedUnit = EventMissionManager.Instance.GetUnitOnPoint(cell);
					// Decides for the whole press whether holding pans the camera or aims the
					// pressed unit.
					_unitClicked = _curClickedUnit != null;
				}
				else
				{
					Debug.Log("cliced map pos is out of bounds!");
				}
			}
			else if (Input.GetMouseButton(0))
			{
				if(!_unitClicked)
				{
					Vector2 deltaVec = (Vector2)(Input.mousePosition - _curDragPos);
					Drag(deltaVec);
					_curDragPos = Input.mousePosition;
				}
				else
				{
					if(GetCurPointFromMouse(out _curClickedPoint))
					{
						// Skips the unit's own hex and units without a direction indicator;
						// otherwise shows a blue fixed path and records the hex for MoveDecided.
						if( _curClickedUnit.CurrentPosition != _curClickedPoint && _curClickedUnit.m_direction != null )
						{
							_curClickedUnit.m_direction.IsPathFix = true;
							_curClickedUnit.m_direction.SetColor(Color.blue);
							_curClickedUnit.m_direction.SetEndPos(GridsManager.Instance.FlatHexPointToVector3(_curClickedPoint));
							_curClickedUnit.m_direction.SetTargetObject(null);
							_curClickedUnit.ShowSelectCursorCB(GridsManager.Instance.FlatHexPointToVector3(_curClickedPoint), true);
							_clickedCell = GridsManager.Instance.FlatHexPointToHexCell(_curClickedPoint);
						}
					}
				}
			}
			else if (Input.GetMouseButtonUp(0))
			{
			}

			if(Input.GetKeyDown(KeyCode.Space))
			{
				MoveDecided();
			}
			else if(Input.GetMouseButtonDown(1))
			{
				EventMissionManager.Instance.TestBeginRandom();
			}
		}
		
		private void Update()
		{
			UpdateInput();

			if(IsCameraLimited == false)
				UpdateDragMomentum();

			if(_isCameraFollwing)
				UpdateCameraFollowing();
		}

		private void OnDragging(DragInfo dragInfo)
		{
			Drag(dragInfo.delta);
		}

		private void LateUpdate()
		{
			// Runs after Update has moved the target, so the camera aims at the target's final
			// position for this frame.
			transform.localPosition = new Vector3(0f, CameraY, CameraZ);
			transform.LookAt(Target);
		}

	}
}
