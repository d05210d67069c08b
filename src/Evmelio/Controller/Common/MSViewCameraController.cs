/*
 * Drives a model-viewer camera from touch input, orbiting, panning and zooming around an object
 * supplied by msViewController. Each frame, Update reads the first touch, converts it to
 * screen-centred coordinates and detects two-finger pinches. It then calls the TouchBegan, Drag
 * and Swipe delegates, which Awake binds to OnTouchBegan, OnDrag and OnSwipe. Every placement
 * rebuilds the camera from shared state in the same order: reset, rotate by _totalDelta, translate
 * by the mirrored _startCamPosition pushed back by _pinchOfset, shift by _ofsetDelta along the
 * camera's right and up axes, then add the object position. The class also slides a control panel
 * with tweens and turns directional lights under motionRoot to follow this object.
 */
namespace Evmelio.Controller.Common
{
	using System;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityStandardAssets.ImageEffects;
	using DG.Tweening;

	public class MSViewCameraController : MonoBehaviour
	{
		public enum SwipeDirection
		{
			Up,
			Down,
			Right,
			Left,
		}

		public Camera cam;

		[SerializeField]
		private UILabel msDataLavel;

		[SerializeField]
		protected
		ScreenSpaceAmbientOcclusion _ssaoEffect;
		public bool SSAOEffectEnabled
		{
			get { return _ssaoEffect.enabled; }
			set { _ssaoEffect.enabled = value; }
		}

		[SerializeField]
		protected
		AntialiasingAsPostEffect _antialiasingPostEffect;
		public bool AntialiasingPostEffectEnabled
		{
			get { return _antialiasingPostEffect.enabled; }
			set { _antialiasingPostEffect.enabled = value; }
		}

		[SerializeField]
		protected
		DepthOfFieldDeprecated _depthOfFieldDeprecated;

		public bool DepthOfFieldDeprecatedEnabled
		{
			get { return _depthOfFieldDeprecated.enabled; }
			set { _depthOfFieldDeprecated.enabled = value; }
		}
			
		[SerializeField]
		public MSViewController msViewController;

		/// <summary>
		/// Update calls TouchBegan, Drag and Swipe directly, so they must be set before the first
		/// touch; Awake sets these three.
		/// </summary>
		public UnityAction<Vector2> TouchBegan;
		public UnityAction<Vector2> TouchEnd;
		public UnityAction<Vector2> Drag;
		public UnityAction<Vector2, float> Swipe;

		private bool swiping;
		private bool eventSent;

		/// <summary>
		/// Set by msViewController's desiredPositionChanged event. The camera is translated by it
		/// with x and z negated, and z is further reduced by _pinchOfset.
		/// </summary>
		private Vector3 _startCamPosition;
		private Vector3 _msBoudsExpands;

		/// <summary>
		/// Pan offset in world units along the camera's right and up axes, limited by the model's
		/// bound extents in move mode.
		/// </summary>
		private Vector2 _ofsetDelta;
		private Vector2 _lastPosition;
		private Vector2 _startPosition;
		private Vector2 _currentPosition;
		private Vector2 _deltaPosition;
		/// <summary>
		/// Orbit angles in degrees: x is yaw, clamped to -90..90 and turned a further 180 degrees
		/// when applied; y is pitch, clamped to 0..30.
		/// </summary>
		private Vector2 _totalDelta;

		private bool _isTouchDown;
		private bool _isTouchUp;
		private bool _isTouchMove;
		private bool _isTouchStationary;

		private bool _isMoveMode;

		private bool _isDoubleTap;
		/// <summary>
		/// Seconds since the last tap that started a timing window. It uses unscaled time, so
		/// double taps still register when timeScale is 0.
		/// </summary>
		private float doubleTapTime = 0;

		/// <summary>
		/// Extra zoom distance, kept within 0..40. The reference below is the finger spacing from
		/// the previous pinch frame.
		/// </summary>
		private float _pinchOfset;
		private float _pinchDistReference;

		private bool _isPinch;
		/// <summary>
		/// While true, no reference spacing exists yet, so the next pinch frame only records a
		/// distance and does not move the camera.
		/// </summary>
		private bool _isPinchFirst = true;

		/// <summary>
		/// When false, Update clears the tap, drag and swipe flags and does not start a pinch.
		/// </summary>
		private bool _inputReceiveFlag;
		public bool InputReceiveFlag
		{
			get { return _inputReceiveFlag; }
			set { _inputReceiveFlag = value; }
		}

		private bool _photoSystemOpen;
		public bool photoSystemOpen
		{
			get { return _photoSystemOpen; }
			set { _photoSystemOpen = value; }
		}

		public GameObject motionRoot;

		public static string _renderSetting;
		public static Material _skyBoxMat;
		public static GameObject _backgroundGameObject;

		private string _lastNameField;
		public string LastNameField
		{
			get { return _lastNameField; }
			set { _lastNameField = value; }
		}

		public string nameField;
		private bool _isControlFieldOpen = false;



		[SerializeField]
		private GameObject controlFieldBox;

		[SerializeField]
		private GameObject controlFieldArrowOpen;

		[SerializeField]
		private GameObject controlFieldArrowClose;

		void Awake()
		{
			_inputReceiveFlag = true;
			TouchBegan = OnTouchBegan;
			Swipe = OnSwipe;
			Drag = OnDrag;
			// Each change of the desired position reaches OnDesiredPositionChanged, which rebuilds
			// the camera.
			msViewController.desiredPositionChanged += OnDesiredPositionChanged;
		}

		/// <summary>
		/// Clears pan, orbit and zoom, then places the camera with the same steps as the gesture
		/// handlers, so re-enabling shows the model from the default angle.
		/// </summary>
		void OnEnable()
		{
			_ofsetDelta = Vector2.zero;
			_totalDelta = Vector2.zero;
			_pinchOfset = 0;
			Vector3 vect = _startCamPosition;
			vect.x = -_startCamPosition.x;
			vect.z = -_startCamPosition.z - _pinchOfset;
			_pinchOfset = Mathf.Clamp(_pinchOfset, 0, 40);
			cam.transform.localPosition = Vector3.zero;
			cam.transform.localRotation = Quaternion.identity;
			cam.transform.Rotate(_totalDelta.y, _totalDelta.x + 180, 0);
			cam.transform.Translate(vect);

			Vector3 forwardV = cam.transform.TransformDirection(Vector3.up);
			Vector3 rightV = cam.transform.TransformDirection(Vector3.right);
			cam.transform.position += _ofsetDelta.x * rightV + _ofsetDelta.y * forwardV;

			cam.transform.position += msViewController.getObjectPosition;
		}

		// Use this for initialization
		void Start()
		{
			// All three effects start disabled; the Enabled properties switch them on and off
			// later.
			_ssaoEffect.enabled = false;
			_antialiasingPostEffect.enabled = false;
			_depthOfFieldDeprecated.enabled = false;

			//画面下UIの調査文根にいるときボタンが画面下に行かないようにする処理
			_isControlFieldOpen = false;
			MoveControlField(_isControlFieldOpen);
		}

		public void InitGetServerData(int unitId)
		{
			ModelBackgroundList.GetServerData(unitId);
		}

		// Update is called once per frame
		void Update()
		{
			if(Input.GetKey(KeyCode.Space))
			{
				// While Space is held, a screenshot at four times the screen size is captured
				// every frame under the same file name.
				Application.CaptureScreenshot("Screenshot.png", 4);
			}

			doubleTapTime += Time.unscaledDeltaTime;

			_msBoudsExpands = msViewController.boundExtents;
			// With no touches, only the light directions are updated.
			if (Input.touchCount <= 0)
			{
				LightSettings();
				return;
			}	

			Touch touch = Input.GetTouch(0);
			TouchPhase phase = touch.phase;

			// During a pinch or while input is off, every gesture flag is cleared, but positions
			// are still tracked below.
			if (_isPinch || !_inputReceiveFlag)
			{
				_isTouchDown = false;
				_isTouchUp = false;
				_isTouchMove = false;
				_isTouchStationary = false;
			}
			else
			{
				_isTouchDown = phase == TouchPhase.Began;
				_isTouchUp = phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
				_isTouchMove = phase == TouchPhase.Moved;
				_isTouchStationary = phase == TouchPhase.Stationary;
			}


			// Positions are measured from the screen centre, so a touch at (540, 960) on a
			// 1080x1920 screen becomes (0, 0).
			_currentPosition = touch.position;
			_currentPosition.x -= Screen.width * 0.5f;
			_currentPosition.y -= Screen.height * 0.5f;

			_deltaPosition = _currentPosition - _lastPosition;

			// While the unit move slider is on, this returns before pinch handling, gestures, the
			// _lastPosition update and the light alignment.
			if(msViewController.isUnitMoveSliderOn)
			{
				return;
			}

			//ピンチ検出
			if (Input.touchCount >= 2 && _inputReceiveFlag)
			{
				_isPinch = true;
				Vector2 pos1 = Input.GetTouch(0).position;
				Vector2 pos2 = Input.GetTouch(1).position;
				float dist = Vector2.Distance(pos1, pos2);


				// Moving the fingers apart lowers the offset and brings the camera closer. With a
				// reference spacing of 300 and a current spacing of 350, the offset changes by
				// (300-350)*0.2 = -10 before clamping.
				if (!_isPinchFirst)
				{
					Vector3 vect = _startCamPosition;
					vect.x = -_startCamPosition.x;
					vect.z = -_startCamPosition.z - _pinchOfset;
					_pinchOfset += (_pinchDistReference - dist) * 0.2f;
					_pinchOfset = Mathf.Clamp(_pinchOfset, 0, 40);
					cam.transform.localPosition = Vector3.zero;
					cam.transform.localRotation = Quaternion.identity;
					cam.transform.Rotate(_totalDelta.y, _totalDelta.x + 180, 0);
					cam.transform.Translate(vect);

					Vector3 forwardV = cam.transform.TransformDirection(Vector3.up);
					Vector3 rightV = cam.transform.TransformDirection(Vector3.right);
					cam.transform.position += _ofsetDelta.x * rightV + _ofsetDelta.y * forwardV;

					cam.transform.position += msViewController.getObjectPosition;
				}
				_isPinchFirst = false;
				_isPinch = true;
				_pinchDistReference = dist;
			}
			else if (Input.touchCount == 1 && _isPinch)
			{
				// When the pinch drops to one finger, the drag origin restarts at that finger and
				// the next pinch begins from a fresh reference.
				_startPosition = _currentPosition;
				_isPinch = false;
				_isPinchFirst = true;
			}
			else
			{
				_isPinch = false;
				_isPinchFirst = true;
			}

			if (_isTouchDown)
			{
				// A touch within 0.3 s of the window start resets the pan in move mode or the
				// orbit in rotate mode. The timer is not restarted then, so a further quick tap
				// also resets. TouchBegan then places the camera with the reset values.
				if(doubleTapTime < 0.3f) 
				{
					if(_isMoveMode)
					{
						_ofsetDelta.x = 0;
						_ofsetDelta.y = 0;
					}
					else
					{
						_totalDelta.x = 0;
						_totalDelta.y = 0;
					}
				}
				else
				{
					doubleTapTime = 0f;
				}
				TouchBegan(_currentPosition);
			}

			if (_isTouchMove)
			{
				Vector2 dragDirection = _currentPosition - _startPosition;
				float dragMag = dragDirection.magnitude;
				dragDirection.Normalize();

				// Drag receives this frame's movement in centred pixels, not the distance from the
				// start of the touch.
				Drag(_deltaPosition);
			}

			if (_isTouchUp)
			{
				Vector2 dragDirection = _currentPosition - _lastPosition;
				float dragMag = dragDirection.magnitude;
				dragDirection.Normalize();

				// On release, the swipe gets the direction and length of the last frame's movement
				// only.
				Swipe(dragDirection, dragMag);
			}

			if (_isTouchStationary)
			{
				Vector2 dragDirection = _currentPosition - _startPosition;
				float dragMag = dragDirection.magnitude;
				dragDirection.Normalize();
			}

			// Stored after the handlers run, so the next frame's delta is measured from this
			// position.
			_lastPosition = _currentPosition;

			LightSettings();
		}

		protected virtual void OnTouchBegan(Vector2 touchPosition)
		{
			_startPosition = _currentPosition;
			// Lowers the SSAO sample count whenever a touch begins, whether or not the effect is
			// enabled.
			_ssaoEffect.m_SampleCount = ScreenSpaceAmbientOcclusion.SSAOSamples.Low;

			Vector3 vect = _startCamPosition;
			vect.x = -_startCamPosition.x;
			vect.z = -_startCamPosition.z - _pinchOfset;
			cam.transform.localPosition = Vector3.zero;
			cam.transform.localRotation = Quaternion.identity;
			cam.transform.Rotate(_totalDelta.y, _totalDelta.x + 180 , 0);
			cam.transform.Translate(vect);

			Vector3 forwardV = cam.transform.TransformDirection(Vector3.up);
			Vector3 rightV = cam.transform.TransformDirection(Vector3.right);
			cam.transform.position += _ofsetDelta.x * rightV + _ofsetDelta.y * forwardV;

			cam.transform.position += msViewController.getObjectPosition;
		}

		protected virtual void OnSwipe(Vector2 direction_, float magnitude_)
		{
			_startPosition = _currentPosition;

			Vector3 vect = _startCamPosition;
			vect.x = -_startCamPosition.x;
			vect.z = -_startCamPosition.z - _pinchOfset;
			cam.transform.localPosition = Vector3.zero;
			cam.transform.localRotation = Quaternion.identity;
			cam.transform.Rotate(_totalDelta.y, _totalDelta.x + 180, 0);
			cam.transform.Translate(vect);

			Vector3 forwardV = cam.transform.TransformDirection(Vector3.up);
			Vector3 rightV = cam.transform.TransformDirection(Vector3.right);
			cam.transform.position += _ofsetDelta.x * rightV + _ofsetDelta.y * forwardV;

			cam.transform.position += msViewController.getObjectPosition;
		}

		protected virtual void OnDrag(Vector2 delta_)
		{
			// While the photo system is open, drags are ignored, and so is the camera rebuild that
			// OnDesiredPositionChanged requests through OnDrag.
			if(photoSystemOpen)
			{
				return;
			}
			Vector3 vect = _startCamPosition;
			vect.x = -_startCamPosition.x;
			vect.z = -_startCamPosition.z - _pinchOfset;
			delta_.y = -delta_.y;
			if (_isMoveMode)
			{
				// Converts pixels to world units using the view width at the camera distance,
				// 2*(distance+zoom)*tan(fov/2), divided by screen width. With distance 10, zoom 0,
				// a 60-degree angle and a 1080-pixel width, that is about 0.0107 per pixel, so a
				// 100-pixel drag pans about 1.07 units.
				_ofsetDelta.x -= 2f * ((msViewController.newDistanceForCamera + _pinchOfset) * Mathf.Tan(msViewController.hCameraAngle * 0.5f * Mathf.Deg2Rad)) / (float)Screen.width * delta_.x;
				_ofsetDelta.y += 2f * ((msViewController.newDistanceForCamera + _pinchOfset) * Mathf.Tan(msViewController.vCameraAngle * 0.5f * Mathf.Deg2Rad)) / (float)Screen.height * delta_.y;

				//方向と数値
				_ofsetDelta.x = Mathf.Clamp(_ofsetDelta.x, -_msBoudsExpands.x, _msBoudsExpands.x);
				// The vertical lower bound is raised by 1, so the pan cannot reach the bottom
				// extent.
				_ofsetDelta.y = Mathf.Clamp(_ofsetDelta.y, -_msBoudsExpands.y + 1f, _msBoudsExpands.y);
			}
			else
			{
				
				// In rotate mode each pixel turns the camera by half a degree, so a 100-pixel
				// horizontal drag adds 50 degrees of yaw before clamping.
				delta_.x = delta_.x * 0.5f;
				delta_.y = delta_.y * 0.5f;
				_totalDelta += delta_;
				_totalDelta.x = Mathf.Clamp(_totalDelta.x, -90, 90);
				_totalDelta.y = Mathf.Clamp(_totalDelta.y, 0, 30);
			}
			cam.transform.localPosition = Vector3.zero;
			cam.transform.localRotation = Quaternion.identity;
			cam.transform.Rotate(_totalDelta.y, _totalDelta.x + 180, 0);
			cam.transform.Translate(vect);

			Vector3 forwardV = cam.transform.TransformDirection(Vector3.up);
			Vector3 rightV = cam.transform.TransformDirection(Vector3.right);
			cam.transform.position += _ofsetDelta.x * rightV + _ofsetDelta.y * forwardV;

			cam.transform.position += msViewController.getObjectPosition;
		}

		protected virtual void OnDesiredPositionChanged(Vector3 desiredPosition_)
		{
			_startCamPosition = desiredPosition_;
			// The depth of field focuses at the desired z, and a zero drag rebuilds the camera
			// without changing the angles or the pan.
			_depthOfFieldDeprecated.focalZDistance = desiredPosition_.z;
			_depthOfFieldDeprecated.focalPoint = desiredPosition_.z;
			OnDrag(Vector2.zero);
		}

		public void ChangeShiftMode(UIToggle para)
		{
			// Only a toggle switching on changes the mode; a toggle switching off leaves it as it
			// is.
			if(para.value)
			{
				_isMoveMode = true;
			}
		}
		public void ChangeRotateMode(UIToggle para)
		{
			if(para.value)
			{
				_isMoveMode = false;
			}
		}

		/// <summary>
		/// 画面下のUIを押したとき
		/// </summary>
		public void PushControlFieldButton()
		{
			_isControlFieldOpen = !_isControlFieldOpen;

			MoveControlField(_isControlFieldOpen);

		}

		public void MoveControlField( bool filedFlag)
		{
			if(filedFlag)
			{
				OpenControlField();
			}
			else
			{	
				CloseControlField ();
			}
		}
		public void OpenControlField()
		{
			controlFieldArrowClose.SetActive(true);
			controlFieldArrowOpen.SetActive(false);

			// Slides the panel to x 300 when opening and to x -245 when closing, over 0.45 s.
			// SetUpdate(true) makes the tween ignore timeScale, so it still runs while the game is
			// paused.
			controlFieldBox.transform.DOLocalMove(new Vector3(300f,0f,0f), 0.45f,false).SetUpdate(true);
		}

		public void CloseControlField()
		{
			controlFieldArrowClose.SetActive(false);
			controlFieldArrowOpen.SetActive(true);
			controlFieldBox.transform.DOLocalMove(new Vector3(-245f, 0f, 0f), 0.45f, false).SetUpdate(true);
		}

		/// <summary>
		/// ライトの光を取得して向きを合わせるための関数
		/// </summary>
		private void LightSettings()
		{
			// Searches for lights under motionRoot on every call, which means every frame from
			// Update. Directional lights get this object's pitch plus 35 degrees and yaw plus 10
			// degrees, and keep their own roll.
			var lights = motionRoot.GetComponentsInChildren<Light>();

			foreach (var light_ in lights)
			{
				if(light_.type == LightType.Directional)
				{
					light_.transform.rotation = Quaternion.Euler( gameObject.transform.eulerAngles.x + 35,  gameObject.transform.rotation.eulerAngles.y + 10 , light_.transform.eulerAngles.z);
				}
			}
		}
	}
}
