/*
 * Runs the terms-of-service screen as its own scene. On Start it clones the serialized manager
 * prefab, centres the clone and switches it to scene mode with this scene's camera. Every
 * navigation handler first calls HideTearmsOfService, which clears the back-button stack and
 * deactivates the clone and the configured scene object, and only then passes control on. When the
 * static isBackSceneHelp flag is set, Back loads the help scene and resets the flag.
 */
using UnityEngine;
using Evmelio.Common;

namespace Evmelio.TermsOfService{
	public class TermsOfServiceMenuObject : MonoBehaviour {
		[SerializeField]
		private TermsOfServiceManager tearmsOfServiceManager;
		private TermsOfServiceManager createTearmsOfServiceManager;

		[SerializeField]
		protected CommonMenuManager commonMenuManager;

		[SerializeField]
		private UIPanel upperBarPanel;

		[SerializeField]
		private Camera camera;

		[SerializeField]
		private GameObject SceneChangeActiveFalseObject;

		public static bool isBackSceneHelp = false;

		void Start()
		{
			// The serialized field holds only the prefab; the live copy is kept in
			// createTearmsOfServiceManager so that HideTearmsOfService can deactivate it.
			createTearmsOfServiceManager = Instantiate (tearmsOfServiceManager) as TermsOfServiceManager;
			createTearmsOfServiceManager.transform.localPosition = new Vector3 (0,0,0);
			createTearmsOfServiceManager.SceneViewInit(camera);
		}

		public void OnBackButtonClick(UIButton uiButton_)
		{
			HideTearmsOfService ();

			// Opened from the help page, back returns there.
			if (isBackSceneHelp) {
				// Reset before loading, so a later visit that does not come from help uses the
				// normal back path.
				isBackSceneHelp = false;
				LoadTargetControl.LoadTarget ("unity:Help");
			}
			else if (BackButtonController.Instance.CheckStackCount () == 0) {
				OnHomeBtnClick ();
			} else {
				BackButtonController.Instance.Pop ();
			}
		}

		public void OnHomeBtnClick()
		{
			HideTearmsOfService ();
			commonMenuManager.OnHomeBtnClick ();
		}

		public void OnGachaBtnClick()
		{
			HideTearmsOfService ();
			commonMenuManager.OnGachaBtnClick ();
		}

		public void OnMissionBtnClick()
		{
			HideTearmsOfService ();
			commonMenuManager.OnMissionBtnClick ();
		}

		public void OnDockBtnClick()
		{
			HideTearmsOfService ();
			commonMenuManager.OnDockBtnClick ();
		}

		public void OnMenuClick()
		{
			HideTearmsOfService ();
			commonMenuManager.OnMenuClick ();
		}

		private void HideTearmsOfService()
		{
			BackButtonController.Instance.Clear ();
			if(createTearmsOfServiceManager!=null)
				createTearmsOfServiceManager.gameObject.SetActive(false);
			SceneChangeActiveFalseObject.SetActive (false);
		}
	}
}
