/*
 * Backs the drop button on a dock selection screen. Start labels the button by the loaded scene
 * name. A press saves the selected user_unit_id in PlayerPrefs under dock_user_unit_id, plays a
 * sound and opens a confirm window. The MS scene uses dropCheck2Prefab with DropCheck2Manager, and
 * the two pilot scenes use dropCheckPrefab with DropCheckManager. Each window receives
 * apiEmbarkPath.
 */
using UnityEngine;

public class DockDropIconScript : MonoBehaviour {

	public GameObject dropCheckPrefab;
	public GameObject dropCheck2Prefab;

	public string apiEmbarkPath = "/embark";

	// Use this for initialization
	void Start () {
		// Only these two scenes change the label text; in any other scene, including
		// DockTournamentPilotSelect, the prefab text is kept.
		if(Application.loadedLevelName == "DockMSSelect") {
			gameObject.transform.Find("DropLabel").GetComponent<UILabel>().text = "降りる";
		}
		else if(Application.loadedLevelName == "DockPilotSelect") {
			gameObject.transform.Find("DropLabel").GetComponent<UILabel>().text = "降ろす";
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Each branch finds the object named DockPilotSelectSceneScript, in the MS scene too, and
	/// reads a different manager type from it. In a scene not listed here, a press does nothing.
	/// </summary>
	public void OnPressedDropIcon() {
		if(Application.loadedLevelName == "DockMSSelect") {
			PlayerPrefs.SetString("dock_user_unit_id", (GameObject.Find("DockPilotSelectSceneScript")).GetComponent<DockMSSelectSceneManager>().user_unit_id);
			
			OnPressedMSOutBtn();
		}
		else if(Application.loadedLevelName == "DockPilotSelect") {
			PlayerPrefs.SetString("dock_user_unit_id", (GameObject.Find("DockPilotSelectSceneScript")).GetComponent<DockPilotSelectSceneManager>().user_unit_id);
			
			OnPressedPilotOutBtn();
		}
		else if(Application.loadedLevelName == "DockTournamentPilotSelect") {
			PlayerPrefs.SetString("dock_user_unit_id", (GameObject.Find("DockPilotSelectSceneScript")).GetComponent<DockTournamentPilotSelectSceneManager>().user_unit_id);
			
			OnPressedPilotOutBtn();
		}
	}
	
	private void OnPressedPilotOutBtn(){
		// SE
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		// The manager is looked up with GetComponentInChildren, so it may sit below the window
		// root. apiEmbarkPath is "/embark" unless it is set in the inspector.
		GameObject window = Instantiate(dropCheckPrefab) as GameObject;
		DropCheckManager manager = window.GetComponentInChildren<DropCheckManager>();
		manager.apiEmbarkPath = apiEmbarkPath;
	}
	
	private void OnPressedMSOutBtn() {
		// SE
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		GameObject window = Instantiate(dropCheck2Prefab) as GameObject;
		DropCheck2Manager manager = window.GetComponentInChildren<DropCheck2Manager>();
		manager.apiEmbarkPath = apiEmbarkPath;
	}
}
