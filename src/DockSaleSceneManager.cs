/*
 * The scene controller for the dock sale list: Awake shows a loading overlay, marks the unit cache
 * as stale, and requests the unit index from the server. On success it builds the scrolling icon
 * list, or shows the server's error. Start builds the list from the cached data instead, but only
 * when the cache was left marked as current. SetupList connects IconManager's selection callbacks
 * and fills each visible item through callbacks to UIDraggablePanel2.
 */
using System.Collections;
using System.Linq;
using Evmelio.Dock;
using FenvaTo;
using FenvaTo.ServerRequest;
using UnityEngine;
using Evmelio.Common;
/// <summary>
/// sceneにアタッチされているクラス。
/// </summary>
public class DockSaleSceneManager : AbstractDockSaleSceneController
{
	
	/// <summary>
	/// ソートのPopup
	/// </summary>
	public GameObject sortPopPrefab;

	/// <summary>
	/// isEnd becomes true once the list is built, or the error is shown, on either path.
	/// </summary>
	public GameObject sortPopPRPrefab;
	
	//ロード判定
	protected bool isEnd = false;

	public IDictionary _sellMSList;
	
	public ArrayList labelSortNameArr = new ArrayList();
	public ArrayList labelInfoNameArr = new ArrayList();
	
	//Debug用
	private void SetForDev()
	{
		// Fills the shared cache from a bundled JSON resource instead of the server.
		object textAsset = Resources.Load("Dummy/Dock/dock_dummy", typeof(TextAsset));
		TextAsset ta = (TextAsset)textAsset;
		Debug.Log (ta.text);
		IDictionary jsonResponse = MiniJSON.Json.Deserialize(ta.text) as IDictionary;
		DockResponseManager.units = jsonResponse["units"] as IList;
		DockResponseManager.pilots = jsonResponse["pilots"] as IList;
		DockResponseManager.party = jsonResponse["party"] as IList;
	}

	protected override void Awake()
	{
		base.Awake();

		// In standalone mode no request is made and needToGetUnitsData keeps its earlier value,
		// which Start then checks.
		if( appMain.isStandAlone ){
			return;
		}

		PlayerPrefs.SetInt( Application.loadedLevelName+"ms_tab",(int)GameDataConstant.ListTab.MsList );

		LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
		
		DockResponseManager.needToGetUnitsData = true;
		ServerRequestJson unitRequest = CreateCommonRequest(GameConfig.ServerDomain+"/api/unit/index", ResponseType.Text, true);
			
		unitRequest.SuccessRequestEvent += delegate(ServerRequestJson req ,IDictionary response){
			// The error is read from DockResponseManager.m_response, not from the response
			// argument, and it is shown only when both a code and a message are set.
			if(DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty){
				ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null, string.Empty);
			} else {
				SetupList();
			}
			
			isEnd = true;
		};
		
		AddCommonEvent(unitRequest);
		StartCoroutine(unitRequest.Request());
	}

	void Start(){
		if( !DockResponseManager.needToGetUnitsData ){
			SetupList();
			LoadingManager.Instance.Dismiss();
			isEnd = true;
		}
	}
	
	private void SetupList(){
		GameObject listManager = GameObject.Find("ListManager");
		
		UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();
		IconManager iconManager = listManager.GetComponent<IconManager>();
		SortManager sortManager = listManager.GetComponent<SortManager>();
		
		iconManager.onSelect = OnPressedIconButton;
		iconManager.onLongSelect = OnLongPressedIconButton;
		
		var units_sorting_data = iconManager.GetUnitSortData().ToList();
		
		scrollView.Init(units_sorting_data.Count(),
		                delegate(UIListItem item, int index) {
			// Indices outside the sorted data are ignored, because the panel can ask for items
			// outside it.
			if( 0>index || units_sorting_data.Count() <= index ){
				return;
			}
			
			GameObject chkFrame = item.Target.transform.Find("ChkFrame").gameObject;
			chkFrame.SetActive(false);
		},
		delegate(UIListItem item, int index) {
			if( 0>index || units_sorting_data.Count() <= index ){
				return;
			}
			
			iconManager.CreateMSIcon(units_sorting_data , item.Target, index);
			DockUnitIcon script = item.Target.GetComponent<DockUnitIcon>();
			
			GameObject chkFrame = script.chkFrame;
			chkFrame.SetActive(false);
			
			string _userUnitID = script.userUnitId;
			// The check frame is shown when the unit appears in sort_objs, and its label gives the
			// 1-based position; for example, the third id shows 3.
			int cnt = 1;
			foreach( string userUnitID in sort_objs ){
				if( _userUnitID.Equals(userUnitID) ){
					chkFrame.SetActive(true);
					script.chkFrameLabel.text = cnt.ToString();
				}
				cnt++;
			}
			
		},
		delegate() {
			scrollView.ResetPosition();
			
			sortManager.SetLabelSort();
			sortManager.SetLabelInfo();
		}
		);
	}
}
