/*
 * Runs the dock unit list scene. It loads unit data from the server when DockResponseManager says
 * the data is needed; otherwise it uses the data already cached. It then fills a recycling scroll
 * view with unit icons. Pressing an icon saves its user unit id and opens the decision popup.
 * Other code can poll IsEnd to know when the list has been set up, or when the server reply has
 * been handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmelio.Common;
using Evmelio.Dock;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;
using UnityEngine;

public class DockMSMixListSceneManagerV2 : AbstractDockSceneController
{
	public GameObject desitionPopPrefab;
	public GameObject sortPopPrefab;
	public GameObject sortPopPRPrefab;

	/// <summary>
	/// Becomes true after SetupList runs, or after the server reply shows an error.
	/// </summary>
	protected bool isEnd = false;

	public System.Collections.ArrayList labelSortNameArr = new System.Collections.ArrayList();
	public System.Collections.ArrayList labelInfoNameArr = new System.Collections.ArrayList();

	// If there is no Server for test
	private void SetForDev()
	{
		// Fills DockResponseManager from a bundled JSON resource in place of a server call.
		var textAsset = Resources.Load("Dummy/Dock/dock_dummy", typeof(TextAsset)) as TextAsset;
		Debug.Log(textAsset.text);
		var root = Json.Deserialize(textAsset.text) as IDictionary;

		DockResponseManager.units = (root["units"] as IList);
		DockResponseManager.pilots = (root["pilots"] as IList);
	}

    protected override void Awake()
    {
		base.Awake();

		// Standalone mode skips the loading screen and the request.
		if (appMain.isStandAlone)
		{
			return;
		}

		SingletonMonoBehaviour<LoadingManager>.Instance.Show();

		if (DockResponseManager.needToGetUnitsData)
		{
			var req = CreateCommonRequest(GameConfig.ServerDomain + "/api/unit/index", ResponseType.Text, true);

			req.SuccessRequestEvent += (request, response) =>
			{
				// An error shows only when the code is non-zero and the message is not empty;
				// otherwise the list is built.
				if (DockResponseManager.m_response.error.error_code != 0
					&& DockResponseManager.m_response.error.error_message != string.Empty)
				{
					SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(
								DockResponseManager.m_response.error.error_code,
								DockResponseManager.m_response.error.error_message,
								link: string.Empty);
				}
				else
				{
					SetupList();
				}
				isEnd = true;
			};

		    AddCommonEvent(req);
		    StartCoroutine(req.Request());
		}
	}

	// Use this for initialization
	void Start ()
	{
	    // Cached data builds the list at once, and the loading screen opened in Awake is dismissed
	    // here.
	    if (!DockResponseManager.needToGetUnitsData)
	    {
			SetupList();
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
			isEnd = true;
	    }
	}
	
	private void SetupList()
	{
		GameObject myobj = GameObject.Find("ListManager"); 
		UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();
		IconManager	iconManager	= myobj.GetComponent<IconManager>();
		SortManager	sortManager	= myobj.GetComponent<SortManager>();
		iconManager.onSelect = OnPressedMSButton;
		var units_sorting_data = iconManager.GetUnitSortData().ToList();
		// Callbacks, in order: an empty first handler, a per-item handler that builds the icon for
		// each valid index, and a completion handler.
		scrollView.Init(
			units_sorting_data.Count(),
			(item, index) => { },
			(item, index) =>
			{
				// Indices outside the sorted data are ignored.
				if (index < 0 || units_sorting_data.Count() <= index)
				{
					return;
				}
		 		iconManager.CreateMSIcon(units_sorting_data, item.Target, index);
			},
			() =>
			{
				scrollView.ResetPosition();
				sortManager.SetLabelSort();
				// The info keys are prefixed with the scene name, so they are reset for this scene
				// only before the info labels refresh.
				PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt", 0);
				PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 0);
				sortManager.SetLabelInfo ();
			}
		);
	}

	public void OnPressedSortTabButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// An unset tab reads as 0, which picks the mobile suit sort popup; any other value picks
		// the PR one.
		if (PlayerPrefs.GetInt (Application.loadedLevelName + "ms_tab") == 0) {
			Instantiate (sortPopPrefab);
		} else {
			Instantiate (sortPopPRPrefab);
		}
		}

	public void SortTabClose()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		Destroy(GameObject.FindGameObjectWithTag("SortPopPanel"));
	}

	public void OnPressedMSButton(GameObject obj)
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		var userUnitId = obj.GetComponent<DockUnitIcon>().userUnitId;
		// The popup that opens next gets its selection through this PlayerPrefs key.
		PlayerPrefs.SetString("dock_user_unit_id", userUnitId);
		var undecidedWindow = Instantiate(desitionPopPrefab) as GameObject;
		// Passing false keeps the prefab's local layout under the container.
		undecidedWindow.transform.SetParent(mainContainerPanel.transform, false);
	}

	public void OnPressedBackButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
	}

	public bool IsEnd()
	{
		return isEnd;
	}
}
