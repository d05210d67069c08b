/*
 * Positions a unit's model at one of three fixed local offsets and plays attack cut-in animations.
 * For an attack, it animates the acting side's camera and moves and animates the unit's model.
 * Awake sets both side Animation components to play once and never on their own, and it publishes
 * the component through the static instance field, which OnDestroy clears. AnimationPlay_Attack
 * chooses a camera pair, sets their viewport rects from the screen aspect, and enables only the
 * acting side's camera. It then swaps in a new "attack" clip, reparents the unit model under that
 * side's root and plays its "move" clip.
 */
using UnityEngine;
using Evmelio.Controller.Common;

namespace Evmelio.Controller.Battle
{
    public class Camera3dController : ControllerBase
    {
		/// <summary>
		/// Camera animation list index of each side.
		/// </summary>
		public const int PlayerTag = 0;
		public const int EnemyTag = 1;

		public enum POSITION_3D
		{
			FRONT_CENTER    = 0,    //前衛中
			FRONT_LEFT      = 1,	//前衛左
			FRONT_RIGHT     = 2,    //前衛右
		}
        //ポジション
		private static Vector3[] msPosition =
		{
			new Vector3(   0f, 0f, 0f),
            new Vector3( -25f, 0f, 0f),
            new Vector3(  25f, 0f, 0f)
		};
		/// <summary>
		/// Index 0, 1 and 2 place the model at x 0, -25 and +25. An index of 3 or more leaves the
		/// model where it is and returns false.
		/// </summary>
		public static bool ObjectDeploy(MSObject objectMSObj, int index){
			//配置
			if( index <  msPosition.Length ){
				objectMSObj.ChangeModelLocalPosition( msPosition[index]);
			} else {
				return false;
			}
			return true;
		}
        public Animation _playerAnimation;
        public Animation _enemyAnimation;
        public GameObject _playerModelObject;
        public GameObject _enemyModelObject;

        /// <summary>
        /// シングルトン(camera3D)
        /// </summary>
        public static Camera3dController instance = null;
        /// <summary>
        /// After a clip is added, this and the next field are set to the last AnimationState that
        /// the enumeration yields.
        /// </summary>
        AnimationState _animStateModel = null;
        AnimationState _animStateCamera = null;

        /// <summary>
        /// WrapMode.Once stops each camera clip at its last frame rather than looping. With
        /// playAutomatically off, nothing plays until AnimationPlay_Attack calls Play.
        /// </summary>
        private void Awake()
        {
            instance = this;
            _playerAnimation.wrapMode = WrapMode.Once;
            _playerAnimation.playAutomatically = false;
            _enemyAnimation.wrapMode = WrapMode.Once;
            _enemyAnimation.playAutomatically = false;
        }
        /// <summary>
        /// The "attack" clip is removed only when the component holds any clip, and the field is
        /// nulled only in that case.
        /// </summary>
        public void OnDestroy()
        {
            if (_playerAnimation.GetClipCount() > 0)
            {
                Debug.Log("remove player animation");
                _playerAnimation.RemoveClip("attack");
                _playerAnimation = null;
            }
            if (_enemyAnimation.GetClipCount() > 0)
            {
                Debug.Log("remove enemy animation");
                _enemyAnimation.RemoveClip("attack");
                _enemyAnimation = null;
            }
            instance = null;
        }
        /// <summary>
        /// attack animation play
        /// </summary>
        public void AnimationPlay_Attack(MSObject objMS, AnimationClip cameraClip, AnimationClip modelClip = null, float space = 88f, Camera _playerCamera = null, Camera _enemyCamera = null)
        {
            Camera pCamera, eCamera;
            // The given cameras are used only when both are supplied. If either is null, both come
            // from BattleController.Instance.
            if (_enemyCamera != null && _playerCamera != null)
            {
                pCamera = _playerCamera;
                eCamera = _enemyCamera;
            }
            else 
            {
                pCamera = BattleController.Instance.playerCamera;
                eCamera = BattleController.Instance.enemyCamera;
            }
            if (cameraClip != null)
            {
                // The ratio is height over width. A 640x1136 screen gives 1.775 and takes the
                // inset branch, while 768x1024 gives about 1.33 and pins the rects to the edges.
                aspect = Screen.height / (float)Screen.width;
                if (aspect <= 1.5f)
                {
                    // The player camera sits at the bottom edge, and the enemy camera's top meets
                    // the top edge at y = 1 - height.
                    pCamera.rect = new Rect(pCamera.rect.x, 0f, pCamera.rect.width, pCamera.rect.height);
                    eCamera.rect = new Rect(eCamera.rect.x, 1f - eCamera.rect.height, eCamera.rect.width, eCamera.rect.height);
                }
                else
                {
                    // space is taken as pixels of an 1136-tall reference. The default 88 gives
                    // 88/1136 ≈ 0.077, and both cameras are inset by that fraction from their
                    // edges.
                    float vectorY = space / 1136.0f;
                    pCamera.rect = new Rect(pCamera.rect.x, vectorY, pCamera.rect.width, pCamera.rect.height);
                    eCamera.rect = new Rect(eCamera.rect.x, 1 - eCamera.rect.height - vectorY, eCamera.rect.width, eCamera.rect.height);
                }

                if (objMS.isFriend)
                {
                    pCamera.enabled = true;
                    eCamera.enabled = false;
                    Debug.Log("_playerAnimation number is" + _playerAnimation.GetClipCount());
                    // The old "attack" clip is removed first, so AddClip under the same name puts
                    // in the new clip.
                    if (_playerAnimation.GetClipCount() > 0)
                    {
                        _playerAnimation.RemoveClip("attack");
                    }
                    _playerAnimation.AddClip(cameraClip, "attack");
                    foreach (AnimationState state in _playerAnimation)
                    {
                        _animStateCamera = state;
                    }
                    _playerAnimation.Play("attack");
                }
                else
                {
                    pCamera.enabled = false;
                    eCamera.enabled = true;
                    Debug.Log("_enemyAnimation number is" + _enemyAnimation.GetClipCount());
                    if (_enemyAnimation.GetClipCount() > 0)
                    {
                        _enemyAnimation.RemoveClip("attack");
                    }
                    _enemyAnimation.AddClip(cameraClip, "attack");
                    // Unlike the player branch, this loop also rewinds the state to time 0 before
                    // Play.
                    foreach (AnimationState state in _enemyAnimation)
                    {
                        _animStateCamera = state;
                        _animStateCamera.time = 0f;
                    }
					_enemyAnimation.Play("attack");
                }
            }
            // An Animation component is added when missing, even if modelClip is null.
            Animation modelAnim = objMS.goModel.GetComponent<Animation>();
            if (modelAnim == null)
            {
                modelAnim = objMS.goModel.AddComponent<Animation>();
            }
            if (modelClip != null)
            {
                //initialize
                if (objMS.isFriend)
                {
                    // The model is put under the acting side's root, then its local position and
                    // scale are reset so it sits at that root's origin at unit size.
                    modelAnim.gameObject.transform.parent = _playerModelObject.transform;
                }
                else 
                {
                    modelAnim.gameObject.transform.parent = _enemyModelObject.transform;
                }

                modelAnim.gameObject.transform.localPosition = Vector3.zero;
                modelAnim.gameObject.transform.localScale = Vector3.one;
                Debug.Log("modelAnim number is" + modelAnim.GetClipCount());
                // Any existing "move" clip is removed so the new modelClip replaces it under the
                // same name.
                if (modelAnim.GetClipCount() > 0)
                {
                    modelAnim.RemoveClip("move");
                }
                modelAnim.AddClip(modelClip, "move");
                modelAnim.Play("move");
                foreach (AnimationState state in modelAnim)
                {
                    _animStateModel = state;
                    _animStateModel.time = 0f;
                }
            }
        }
        public void CancelAnimation()
        {
        }
        /// <summary>
        /// Cached screen ratio, written each time AnimationPlay_Attack gets a camera clip.
        /// </summary>
        float aspect;

    }
}
