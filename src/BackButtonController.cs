using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Evmelio.Common;

/// <summary>
/// Class to manage the action taken when back button (hardware button or upper bar button) is being pressed. (GNR-973)
/// 
/// For each scheme load (function LoadTarget in LoadTargetControl.cs), 
/// the target scheme string will be pushed to a stack (function Push() is being use in this stack).
/// An extra check is added to prevent the very same scheme being pushed continuously into the stack.
/// 
/// When back button being pressed, the current scheme string at the top of stack will be popped out (function Pop()).
/// The previous scheme string in the stack will be evaluated and load, as if LoadTargetControl.cs is processing it.
/// 
/// METHODS
/// IsBackButtonVaild() - will check if there's existing previous scheme in the stack. If it is empty, back button will becomed disabled.
/// Clear() - Clear() the SchemeHistory (stack).
/// Push() - Will push the given scheme string into stack.
/// Pop() - Will pop the last given scheme string at the event of back button press.
/// </summary>
public class BackButtonController : SingletonMonoBehaviour<BackButtonController>
{
	public const string SCHEME_WEB_VIEW        = LoadTargetControl.SCHEME_WEB_VIEW;
	public const string SCHEME_POPUP           = "popup:";
	public const string SCHEME_NATIVE_SCENE    = LoadTargetControl.SCHEME_NATIVE_SCENE;

	private Stack historyStack = new Stack(); // Stack to store target scheme history.

	/// <summary>
	/// Check whether the stack holds a previous scheme to go back to.
	/// </summary>
	/// <returns><c>true</c>, if back button is vaild, <c>false</c> otherwise.</returns>
	public bool IsBackButtonVaild () {
		if (historyStack == null) {
			return false;
		}
		// The top entry is the current screen, so going back needs at least two entries; an empty
		// or single-entry stack disables back.
		return 1 < historyStack.Count;
	}

	/// <summary>
	/// Check the existing stack, if the upcoming back target scheme is different from the current scheme string pushed, proceed with the push.
	/// </summary>
	/// <param name="schemeString">Scheme string.</param>
	public void Push(string schemeString) {
		// Null or empty input is ignored, and the back button state is not refreshed.
		if (string.IsNullOrEmpty(schemeString)) {
			return;
		}

		// WORKAROUND! Fixes being pushed to back stack twice.
		if (0 < historyStack.Count 
			&& schemeString.Equals(historyStack.Peek() as string)) {
			return;
		}

		// Only the top entry is compared, so a scheme can still appear twice with others between,
		// e.g. A, B, A.
		historyStack.Push(schemeString);
		CheckIfBackButtonIsVaild ();
	}

	/// <summary>
	/// Pop the current scheme at the top of stack. Load the next scheme once completed.
	/// Stack is properly clear after each popping.
	/// </summary>
	public void Pop() {
		string previousScheme = null;

		try {
			// don't pop too much or else shit will go bad
			if (historyStack.Count > 0) {
				historyStack.Pop();
			}

			// With one entry or none left there is no earlier screen, so HomeScene is used; the
			// bottom entry itself is never loaded from here.
			if (historyStack.Count <= 1) {
				previousScheme = "unity:HomeScene";
			} else {
				// The entry read here stays on the stack as the new current screen.
				previousScheme = historyStack.Peek() as string;
			}
		}
		catch (Exception) {
			// If reading the stack throws, nothing is loaded and the button state is left as it
			// was.
			return;
		}

		CheckIfBackButtonIsVaild ();
		// ShowPreviousLevel loads scenes directly instead of through LoadTarget, so the target is
		// not pushed a second time.
		StartCoroutine(ShowPreviousLevel(previousScheme));
	}
	
	/// <summary>
	/// Drops the top entry without navigating or updating the upper bar button.
	/// </summary>
	public void HistoryPop()
	{
		if (0 < historyStack.Count) {
			historyStack.Pop();
		}
	}

	/// <summary>
	/// Clear the stack.
	/// </summary>
	public void Clear() {
		historyStack.Clear();
	}

	/// <summary>
	/// Clear the footer stack history. Order does not matter since we only remove the existing footer
	/// </summary>
	public void ClearFooter() {
		List<string> history = new List<string>();
		bool isMoveFooter = false;

		// Moving all the footer stack to the top.
		foreach (var item in historyStack) {
			// The stack enumerates from the top, so this drops the run of menu, dock and gacha
			// entries on top; from the first other entry down, everything is kept.
			if(!item.ToString().Contains("MenuManager")
				&& !item.ToString().Contains("DockMenuManager")
				&& !item.ToString().Contains("GashaPopup")) {
				isMoveFooter = true;
			}
			if (isMoveFooter)
			{
				history.Add(item.ToString());
			}
		}

		// Reverse the list, for easier removal (we only remove the top)
		history.Reverse();
		// history is in top-first order; reversing and pushing restores the original order, e.g.
		// stack A,B with B on top gives list B,A, reversed A,B, pushed back with B on top.
		historyStack.Clear();

		// Add them back into stack, ready to be removed.
		foreach (var item in history) {
			historyStack.Push(item);
		}
	}

	/// <summary>
	/// Check and enables/disable the UpperBar back button.
	/// </summary>
	public void CheckIfBackButtonIsVaild () {
		// Uses the same two-entry rule as IsBackButtonVaild; with no UpperBarJSON instance the
		// button keeps its old state.
		var upperBarJSON = UpperBarJSON.GetInstance();
		if (upperBarJSON == null) {
			return;
		}

		if (historyStack.Count <= 1) {
			upperBarJSON.IsDisableBackButton();
		}
		else {
			upperBarJSON.IsEnableBackButton();
		}
	}
	
	private IEnumerator ShowPreviousLevel(string targetScheme) {
		yield return new WaitForEndOfFrame();
		// Splits into at most three parts, e.g. "unity:HomeScene:MenuManager" gives "unity",
		// "HomeScene" and the "from" name "MenuManager"; a web view's URL after its prefix stays whole.
		string[] arguments = targetScheme.Split(new [] { ':' }, targetScheme.StartsWith(SCHEME_WEB_VIEW) ? 2 : 3);
		var schemeString = arguments[1];
		var currentScene = SceneManager.GetActiveScene().name;
		var currentUnityScene = Application.loadedLevelName;
		var targetScene = schemeString;
		var from = arguments.Length > 2 ? arguments[2] : null;
		
		// unity:Login && poped from Header > activate popup from UI
		var controller = Evmelio.Controller.Common.ControllerBase.GetController<Evmelio.Controller.SceneHomeController>();
		var menuManager = Evmelio.View.BaseNGUIView.GetInstance<CommonMenuManagerForAll>();
		GameObject menuManagerObject = null;
		if (menuManager != null) {
			menuManagerObject = menuManager.gameObject;
		}

		// Close all popup so when hit back, it doesn't check.
		AbstractPopup[] popups = GameObject.FindObjectsOfType<AbstractPopup>();
		foreach (AbstractPopup popup in popups) {
			if (popup.IsShowing) {
				popup.Close();
			}
		}

		// The split removed the prefix's trailing colon, so Contains is used instead of equality,
		// e.g. "webview:" contains "webview".
		if (SCHEME_WEB_VIEW.Contains(arguments[0])) {
			// Already in the WebView scene, the page is loaded into the existing view; otherwise
			// the URL is stored and the scene is loaded.
			if (Application.loadedLevelName == "WebView") {
				if (menuManager != null && from == "MenuManager") {
					menuManager.OnMenuClick( );
				} else {
					if (!schemeString.StartsWith("http://") && !schemeString.StartsWith("https://")) {
						schemeString = WebViewController.Host + schemeString;
					}
					WebViewController.LoadURL(schemeString);
				}
			} else {
				SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);

				if (!schemeString.StartsWith("http://") && !schemeString.StartsWith("https://")) {
					schemeString = WebViewController.Host + schemeString;
				}
				WebViewController.LoadingURL = schemeString;
				var async = Application.LoadLevelAsync(arguments[0]);

				yield return async;

				SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
			}

		} else if (SCHEME_NATIVE_SCENE.Contains(arguments[0])) {
			// 特定のpopupを表示している場合はバックステックのHomeSceneのphpをチェックしない
			if (from != null) {
				if (from.Equals ("CampaignPopup")
				    || from.Equals ("EventPopup")
				    || from.Equals ("GashaPopup")
				    || from.Equals ("NewsPopup")
				    || from.Equals ("DockMenuManager")
				    || from.Equals ("MenuManager")
				    ) {

					// Header > (activate popup from UI > clear history stack)
					
					// Header > clear history stack >  CampaignPopup: unity:HomeScene
					// Header > clear stack > EventPopup(Gift) > unity:HomeScenee
					// Header > clear stack > GashaPopup: unity:GashaScene
					// Header > clear stack > NewsPopup: unity:GashaScene
					// Header > clear stack > DockMenu: unity:DockMenuManager
					// Header > clear stack > MenuManager: unity:MenuManager
					targetScene = "HomeScene";
				}
				if (menuManager != null) {
					// Header > (activate Popup from UI) > if not in stack > unity:currectScene & overwrite ` GashaPopup` to the targetControllerName
					// Header > (activate Dock from UI) > if not in stack > unity:currentScene
					if (from.Equals ("GashaPopup")
					    || from.Equals ("DockMenuManager")
					    || from.Equals ("MenuManager")) {
						targetScene = currentUnityScene;
					}
				}

			}
		
			Debug.Log ("targetScene: " + targetScene);
		
			// From HomeScene no scene is loaded; the content is switched below instead.
			if (!currentUnityScene.Equals ("HomeScene")) {
				SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
				var async = SceneManager.LoadSceneAsync (targetScene);
				
				yield return async;

				yield return new WaitForEndOfFrame();
				
				SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
				// The controller and menu manager found earlier belonged to the scene that was
				// just replaced, so they are looked up again.
				controller = Evmelio.Controller.Common.ControllerBase.GetController<Evmelio.Controller.SceneHomeController>();
				menuManager = Evmelio.View.BaseNGUIView.GetInstance<CommonMenuManagerForAll>();
				if (menuManager != null) {
					menuManagerObject = menuManager.gameObject;
				}
			}
			if (from != null) {
				if (from.Equals ("CampaignPopup")) {
					controller.OnClickCampaign ();
				} else if (from.Equals ("EventPopup")) {
					controller.OnClickEvent ();
				} else if (from.Equals ("GashaPopup")) {
					// header ↠ activate popup from UI ↠ CampaignPopup ↠ if not in stack ↠ unity:GatchaScene
					if (controller != null) {
						// Resets the history to this one scheme, which leaves the back button
						// disabled; the dock and menu branches do the same.
						BackButtonController.Instance.Clear ();
						BackButtonController.Instance.Push (targetScheme);
						controller.SwitchContents (CommonMenuManager.MenuType.GACHA);
					} else {
						if (menuManager != null) {
							menuManager.OnGachaBtnClick ();
						}
					}
				} else if (from.Equals ("NewsPopup")) {
					yield break;
				} else if (from.Equals ("DockMenuManager")) {
					if (controller != null) {
						BackButtonController.Instance.Clear ();
						BackButtonController.Instance.Push (targetScheme);
						controller.SwitchContents (CommonMenuManager.MenuType.DOCK);
					} else {
						if (menuManager != null) {
							menuManager.OnDockBtnClick ();
						}
					}
				} else if (from.Equals ("MenuManager")) {
					if (controller != null) {
						BackButtonController.Instance.Clear ();
						BackButtonController.Instance.Push (targetScheme);
						controller.SwitchContents (CommonMenuManager.MenuType.MENU);
					} else {
						if (menuManager != null) {
							menuManager.OnMenuClick ();
						}
					}
				}
				yield break;
			}
			  
			// currentScene was read before any load, so this tests the scene the back press
			// started from.
			if (currentScene.Equals ("HomeScene")) {
				controller.SwitchContents (CommonMenuManager.MenuType.HOME);
			} else if (currentScene.Equals ("TermsOfService")
			  || currentScene.Equals ("Migration")
			  || currentScene.Equals ("Help")
			  || currentScene.Equals ("Constraint")
			  || currentScene.Equals ("Rebuild")
			  || currentScene.Equals ("present")
				|| currentScene.Equals ("Payment")
				) {
				CommonMenuManagerForAll inUseCommonMenu = FindObjectOfType<CommonMenuManagerForAll>();
				inUseCommonMenu.SetContent (CommonMenuManager.MenuType.HOME);
			}
		}
	}
	
	/// <summary>
	/// check stack.
	/// </summary>
	public void CheckStack() {
		foreach (var item in historyStack) 
		{
	
	      // Logs every entry, top first.
	      Debug.LogError("obj : " + item.ToString());
		}
	}

	public int CheckStackCount() {
		return historyStack.Count;
	}
	
	public bool IsTopStackMenuOrDock() {
		// The loop returns on its first pass, so only the top entry is tested; an empty stack
		// gives false.
		foreach (var item in historyStack) {
			if(!item.ToString().Contains("MenuManager")
				&& !item.ToString().Contains("DockMenuManager")
				&& !item.ToString().Contains("GashaPopup")) {
				return false;
			}
			return true;
		}
		return false;
	}
}
