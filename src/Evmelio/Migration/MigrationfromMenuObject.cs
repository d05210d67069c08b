/*
 * Screen controller that opens the migration flow from the menu and guards its navigation buttons.
 * On Start it clones the serialized InheritanceManager, places the clone at the local origin and
 * enables it with the camera and the static fastState value. Each navigation handler returns at
 * once while the clone is in State090. Otherwise it first tears the migration screen down through
 * HideMigrationfromMenu and then hands off to CommonMenuManager or the back-button stack.
 */
using Evmelio.Common;

namespace Evmelio.Migration
{
	using UnityEngine;

    public class MigrationfromMenuObject : MonoBehaviour
    {
        [SerializeField]
        private InheritanceManager inheritanceManager;

        private InheritanceManager createInheritanceManager;
        /// <summary>
        /// Public static so it can be set before this component starts; Start passes it once and
        /// then resets it to 10, so a changed value applies to a single opening.
        /// </summary>
        public static int fastState = 10;




        [SerializeField]
        protected CommonMenuManager commonMenuManager;

        [SerializeField]
        private UIPanel upperBarPanel;
        
        [SerializeField]
        private Camera camera;

        [SerializeField]
        private GameObject SceneChangeActiveFalseObject;

   
      

		// Use this for initialization
		void Start()
        {
            // The serialized field itself is never enabled; every state check below reads this
            // clone.
            createInheritanceManager = Instantiate(inheritanceManager);
            createInheritanceManager.transform.localPosition = new Vector3(0, 0, 0);
            createInheritanceManager.EnableFromMenuScene(camera,fastState);

            fastState = 10;
            
		}

        public void OnBackButtonClick(UIButton uiButton_)
        {

            if (createInheritanceManager.nowState == InheritanceManager.STATE.State090)
            {
                return;
            }

            HideMigrationfromMenu();
            
            // The stack is checked after HideMigrationfromMenu has called Clear on the same
            // controller; a count of zero sends the user home instead of popping.
            if (SingletonMonoBehaviour<BackButtonController>.Instance.CheckStackCount() == 0)
            {
                OnHomeBtnClick();
            }
            else
            {
                SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
            }
        }

        public void OnHomeBtnClick()
        {
            if (createInheritanceManager.nowState == InheritanceManager.STATE.State090)
            {
                return;
            }

            HideMigrationfromMenu();
            commonMenuManager.OnHomeBtnClick();
        }
        
        public void OnGachaBtnClick()
        {
            if (createInheritanceManager.nowState == InheritanceManager.STATE.State090)
            {
                return;
            }

            HideMigrationfromMenu();
            commonMenuManager.OnGachaBtnClick();
        }

        public void OnMissionBtnClick()
        {
            if (createInheritanceManager.nowState == InheritanceManager.STATE.State090)
            {
                return;
            }

            HideMigrationfromMenu();
	        commonMenuManager.OnMissionBtnClick();
        }

        public void OnDockBtnClick()
        {
            if (createInheritanceManager.nowState == InheritanceManager.STATE.State090)
            {
                return;
            }

            HideMigrationfromMenu();
            commonMenuManager.OnDockBtnClick();
        }

        public void OnMenuClick()
        {
            if (createInheritanceManager.nowState == InheritanceManager.STATE.State090)
            {
                return;
            }

            HideMigrationfromMenu();
            commonMenuManager.OnMenuClick();
        }

        /// <summary>
        /// Shared teardown for every navigation path: clears the back-button controller,
        /// deactivates the cloned manager if there is one and hides the scene-change object.
        /// </summary>
        private void HideMigrationfromMenu()
        {
            SingletonMonoBehaviour<BackButtonController>.Instance.Clear();
            if(createInheritanceManager != null)createInheritanceManager.gameObject.SetActive(false);
            SceneChangeActiveFalseObject.SetActive(false);
        }
	}
}
