/*
 * Plays the tutorial shutter transitions through Animator triggers and keeps a single pending
 * callback. That callback runs when one of the two public callback methods is invoked and is
 * cleared after it runs. Opening can dismiss the loading overlay at the end of the frame. The
 * close path shows the overlay again after the callback, using a 60-second timeout or no timeout.
 * Awake adjusts the canvas reference height to the screen aspect.
 */
using UnityEngine;
using System.Collections;
using Evmelio.Common;

namespace Evmelio.Tutorial
{
	public class TutorialShutterTrigger : MonoBehaviour
	{
		public GameObject filter;
        [SerializeField]
		private Animator animator;
        [SerializeField]
        private UnityEngine.UI.CanvasScaler CanvasScaler;
		private UnityEngine.Events.UnityAction shutterCallback;

		private bool ShowLoading;
		private bool ShowTimeout;
		private bool DismissLoading;

		void Awake()
		{
            // A height/width ratio above 1.5 uses 1137, otherwise 960. A 2436x1125 screen gives
            // 2.17 and so 1137, while 1024x768 gives 1.33 and so 960.
            CanvasScaler.referenceResolution = new Vector2(CanvasScaler.referenceResolution.x, (((float)Screen.height / (float)Screen.width) > 1.5f) ? 1137: 960);
        }

		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}

		//UI初期化処理
		public void ShutterOpen(UnityEngine.Events.UnityAction callback = null, bool dismissLoading = true, bool showBorder = false)
		{
			// A new call replaces any callback still pending from an earlier call.
			shutterCallback = callback;
			if (showBorder)
			{
				// Setting one trigger and resetting the other three stops a stale trigger from
				// firing a later transition.
				animator.SetTrigger("Open2");
				animator.ResetTrigger("Open");
				animator.ResetTrigger("Close");
				animator.ResetTrigger("Close2");
			}
			else
			{
				animator.SetTrigger("Open");
				animator.ResetTrigger("Open2");
				animator.ResetTrigger("Close");
				animator.ResetTrigger("Close2");
			}
			DismissLoading = dismissLoading;

			// Dismissal waits for the end of the frame and only happens when dismissLoading was
			// true.
			StartCoroutine(DeferredDismiss());
		}

		public void ShutterClose(UnityEngine.Events.UnityAction callback = null, bool showLoading = true, bool showBorder = false,
			bool showTimeout = true)
		{
			shutterCallback = callback;
			if (showBorder)
			{
				animator.SetTrigger("Close2");
				animator.ResetTrigger("Open");
				animator.ResetTrigger("Open2");
				animator.ResetTrigger("Close");
			}
			else
			{
				animator.SetTrigger("Close");
				animator.ResetTrigger("Open");
				animator.ResetTrigger("Open2");
				animator.ResetTrigger("Close2");
			}
			// Both flags are stored for DeferredShow, which only ShutterOpenCloseback starts.
			ShowTimeout = showTimeout;
			ShowLoading = showLoading;
		}

		public void FilterOn()
		{
			filter.SetActive(true);
		}
		public void FilterOff()
		{
			filter.SetActive(false);
		}
		public void ShutterOpenCallback()
		{
			// Nulling the callback after it runs makes each callback fire at most once.
			if (shutterCallback != null)
				shutterCallback();
			shutterCallback = null;
		}
		public void ShutterOpenCloseback()
		{
			if (shutterCallback != null)
				shutterCallback();
			shutterCallback = null;
			//Shutterを閉めた直後に開く
			StartCoroutine(DeferredShow());
		}

		private IEnumerator DeferredDismiss()
		{
			yield return new WaitForEndOfFrame();
			if (DismissLoading)
				SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
		}

		private IEnumerator DeferredShow()
		{
			yield return new WaitForEndOfFrame();
			if (ShowLoading)
			{
				LoadingManager loadingManager = SingletonMonoBehaviour<LoadingManager>.Instance;
				// A timeout of -1 is passed when ShowTimeout is false, and 60 seconds otherwise.
				int timeoutSeconds = ShowTimeout ? 60 : -1;
				loadingManager.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, timeoutSeconds);
			}
		}
	}


}
