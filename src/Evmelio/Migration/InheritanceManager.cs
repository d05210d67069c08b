/*
 * Drives the device-migration screens as a set of state objects and keeps the values those states
 * pass to each other. On activation in the Login scene or from the menu, the states are numbered
 * 1, 2, 3… in list order and one of them is shown. ChangeState shows the state with a given number
 * and hides the others. The states read and write the account ids, password flag, captcha text,
 * returned user name and level, and limit time through the static Instance.
 */
using Evmelio.Api.Migration;
using Evmelio.Common;
using Evmelio.Manager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Evmelio.Migration
{
    public class InheritanceManager : MonoBehaviour
    {
        /// <summary>
        /// シングルトンに保持するためのクラス自身のインスタンス
        /// </summary>
        private static InheritanceManager _instance = null;

        /// <summary>
        /// The order gives NONE the value 0 and State010 through State100 the values 1 to 10. This
        /// is why casting a stateNumber in ChangeState works, provided inheritanceStates is ordered
        /// the same way.
        /// </summary>
        public enum STATE
        {
            NONE,
            State010,
            State020,
            State030,
            State040,
            State050,
            State060,
            State070,
            State080,
            State090,
            State100,
        }

        /// <summary>
        /// Instance stays null until OnEnable runs in the Login scene or EnableFromMenuScene runs,
        /// so the states must not be enabled before one of these.
        /// </summary>
        public static InheritanceManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Only the menu-scene path uses these anchors. It activates each one and binds it to the
        /// caller's camera.
        /// </summary>
        [SerializeField]
        private List<UIAnchor> sideDecorations;

        private STATE _nowState;
        public STATE nowState
        {
            get { return _nowState; }
            set { _nowState = value; }
        }

        public List<InheritanceStateBase> inheritanceStates;

        private string _nowAcountCodeUserId;
        public string nowAcountCodeUserId
        {
            get { return _nowAcountCodeUserId; }
            set { _nowAcountCodeUserId = value; }
        }

        private bool _isNowAcountCodePass;
        public bool isNowAcountCodePass
        {
            get { return _isNowAcountCodePass; }
            set { _isNowAcountCodePass = value; }
        }

        private string _migrationAcountCodeUserId;
        public string migrationAcountCodeUserId
        {
            get { return _migrationAcountCodeUserId; }
            set { _migrationAcountCodeUserId = value; }
        }
        private string _migrationAcountCodePass;
        public string migrationAcountCodePass
        {
            get { return _migrationAcountCodePass; }
            set { _migrationAcountCodePass = value; }
        }
        private string _memoryCaptcha;
        public string memoryCaptcha
        {
            get { return _memoryCaptcha; }
            set { _memoryCaptcha = value; }
        }

        private string _respMigrationAcountUserName;
        public string respMigrationAcountUserName
        {
            get { return _respMigrationAcountUserName; }
            set { _respMigrationAcountUserName = value; }
        }
        private string _respMigrationAcountUserLevel;
        public string respMigrationAcountUserLevel
        {
            get { return _respMigrationAcountUserLevel; }
            set { _respMigrationAcountUserLevel = value; }
        }

        /// <summary>
        /// Starts as an empty string. InheritanceState040 treats exactly string.Empty as "no
        /// password set".
        /// </summary>
        private string _limitTime = string.Empty;
        public string limitTime
        {
            get { return _limitTime; }
            set { _limitTime = value; }
        }

        /// <summary>
        /// Only the Login scene registers the instance and opens the flow here. In any other scene,
        /// EnableFromMenuScene must be called instead.
        /// </summary>
        private void OnEnable()
        {
            if (SceneManager.GetActiveScene().name == "Login")
            {
                _instance = this;

                // Numbering follows list position, so the third entry in inheritanceStates gets
                // stateNumber 3. Reordering the list in the Inspector renumbers the states.
                int setCounter = 1;
                foreach (InheritanceStateBase state in inheritanceStates)
                {
                    state.stateNumber = setCounter;
                    setCounter++;
                }

                // Opens state 1 without the button sound.
                ChangeState(1, false);
            }
        }

        /// <summary>
        /// HPMenuシーンからのアクティベート用関数
        /// </summary>
        public void EnableFromMenuScene(Camera _camera, int fastState)
        {
            StartCoroutine(EnableFromMenuSceneCoroutine(_camera, fastState));
        }

        /// <summary>
        /// Does the same numbering as OnEnable, but first shows the side decorations on the
        /// supplied camera and switches every state to its menu layout through DialogModeOFF. The
        /// first state shown is fastState rather than 1.
        /// </summary>
        private IEnumerator EnableFromMenuSceneCoroutine(Camera _camera, int fastState)
        {
            foreach (UIAnchor side in sideDecorations)
            {
                side.gameObject.SetActive(true);
                side.uiCamera = _camera;
                side.enabled = true;
            }

            _instance = this;

            int setCounter = 1;
            foreach (InheritanceStateBase state in inheritanceStates)
            {
                state.stateNumber = setCounter;
                setCounter++;
            }

            foreach (InheritanceStateBase state in inheritanceStates)
            {
                state.DialogModeOFF();
            }

            //Focusが出来なくなるため、1Frame必要
            yield return null;

            ChangeState(fastState, false);
        }

        /// <summary>
        /// Plays the button sound, then destroys the whole manager object together with its state
        /// children.
        /// </summary>
        public void CloseInheritance()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            Object.Destroy(gameObject);
        }

        /// <summary>
        /// Makes one state active and all others inactive in a single pass over the list. For
        /// example, ChangeState(4) activates the entry numbered 4 and records STATE.State040. If
        /// two entries share a number, the later one becomes the current state.
        /// </summary>
        public void ChangeState(int _state, bool isSEPlay = true)
        {
            if (isSEPlay)
            {
                SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            }

            InheritanceStateBase nowState = new InheritanceStateBase();
            foreach (InheritanceStateBase state in inheritanceStates)
            {
                if (state.stateNumber == _state)
                {
                    nowState = state;
                }
                else
                {
                    state.gameObject.SetActive(false);
                }
            }
            nowState.gameObject.SetActive(true);

            this.nowState = (STATE)nowState.stateNumber;
        }

        /// <summary>
        /// These parameterless wrappers exist for UI event binding, and they play the button sound.
        /// States 2 and 3 have no wrapper and are reached only from code.
        /// </summary>
        public void ChangeState010()
        {
            ChangeState(1);
        }
        public void ChangeState040()
        {
            ChangeState(4);
        }
        public void ChangeState050()
        {
            ChangeState(5);
        }
        public void ChangeState060()
        {
            ChangeState(6);
        }
        public void ChangeState070()
        {
            ChangeState(7);
        }
        public void ChangeState080()
        {
            ChangeState(8);
        }
        public void ChangeState090()
        {
            ChangeState(9);
        }
        public void ChangeState100()
        {
            ChangeState(10);
        }
    }
}
