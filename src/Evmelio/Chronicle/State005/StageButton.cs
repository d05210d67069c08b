/*
 * Fills one stage-select button from the stage data it is given and passes clicks to the chronicle
 * controller. Setting stageData writes the stage's numbers and name into the labels and switches
 * the "new", ground and space sprites. Clicks reach the controller's StageClick only after both
 * controller and stageData have been set.
 */
using UnityEngine;
using Evmelio.Common;
using Evmelio.Api.Events.Chronicle;

namespace Evmelio.Chronicle.State005 {
    /// <summary>
    /// ステージセレクトボタンコントローラ.
    /// </summary>
    public class StageButton : UIButton {
	
		/// <summary>
		/// エリアごとのステージ情報.
		/// </summary>
        [SerializeField]
		private Area _areaData;
		public Area areaData {
			set { _areaData = value; }
			get { return _areaData; }
		}

		/// <summary>
		/// ステージ情報.
		/// </summary>
        [SerializeField]
		private Stage _stageData;
		/// <summary>
		/// The setter dereferences the new value at once, so every label and sprite field must be
		/// assigned in the Inspector and a null stage cannot be passed; the getter only returns the
		/// stored reference.
		/// </summary>
		public Stage stageData {
			set { 
				_stageData = value;
				_labelPlus.text = _stageData.gain_exp.ToString();
				// The energy cost is shown as a negative, so a use_energy of 5 reads "-5".
				_labelMinus.text = "-" + _stageData.use_energy.ToString();
				_labelLevel.text = _stageData.mission_level.ToString();
				_labelTitle.text = _stageData.stage_name;
				// Only the exact value 1 shows the "new" sprite; 0 or any other value hides it.
				if (_stageData.is_new == 1) {
					_spriteNew.gameObject.SetActive(true);
				} else {
					_spriteNew.gameObject.SetActive(false);
				}
				// Field 0 shows both sprites, 1 shows ground only and 2 shows space only. Any
				// other value leaves both sprites as the previous stage set them.
				switch (_stageData.field) {
				case 0:
					_spriteGround.gameObject.SetActive(true);
					_spriteSpace.gameObject.SetActive(true);
					break;
				case 1:
					_spriteGround.gameObject.SetActive(true);
					_spriteSpace.gameObject.SetActive(false);
					break;
				case 2:
					_spriteGround.gameObject.SetActive(false);
					_spriteSpace.gameObject.SetActive(true);
					break;
				default:
					break;
				}
				
			}
			get { return _stageData; }
		}

		/// <summary>
		/// チェイザクロニクルコントローラ.
		/// </summary>
		private ChronicleState005Controller _controller;
		public ChronicleState005Controller controller {
			set { _controller = value; }
			get { return _controller;}
		}


		#region UILabel変数.

		/// <summary>消費EP.</summary>
		[SerializeField]
		private UILabel _labelMinus;
		/// <summary>獲得経験値.</summary>
		[SerializeField]
		private UILabel _labelPlus;
		[SerializeField]
		private UILabel _labelEp;
		/// <summary>新着表示.</summary>
		[SerializeField]
		private UISprite _spriteNew;
		/// <summary>ステージ名.</summary>
		[SerializeField]
		private UILabel _labelTitle;
		/// <summary>地上表示.</summary>
		[SerializeField]
		private UISprite _spriteGround;
		/// <summary>宇宙表示.</summary>
		[SerializeField]
		private UISprite _spriteSpace;
		/// <summary>ステージのミッションレベル.</summary>
		[SerializeField]
		private UILabel _labelLevel;
		
		#endregion UILabel変数.

		#region イベント
        /// <summary>
        /// Logs the click, then returns silently until both the controller and the stage data are
        /// set, so a button that has not been filled yet does nothing when pressed.
        /// </summary>
        public void OnClick() {
            Debug.Log("stage click");

            Debug.Log("Click");

            Debug.Log(_stageData);

            if(_controller == null) {
                return;
            }

            if(_stageData == null) {
                return;
            }

            _controller.StageClick(this);
        }
        #endregion イベント
    }
}
