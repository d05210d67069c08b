/*
 * Handles a unit icon on a party or sale screen: a short tap toggles its selection and a long
 * press opens its detail popup. ChkPress starts a timer that Update advances while held, and
 * ChkRelease uses it to choose the action. Selection state lives on the DockSaleSceneManager of
 * the DockPartySceneScript object: the selected count, its cap, the ordered selected ids and the
 * total price. SelectMSIcon updates that state and mirrors it into order numbers and the TotalSale
 * label.
 */
using UnityEngine;
using Evmelio.Common;
using System;

public class MSPopPartyScript : MonoBehaviour {

	public GameObject msPilotDetailedPrefab;

	private float mTime;
	private bool press;

	void Update() {
		if (press) {
			mTime += Time.deltaTime;
		}
	}

	public void SelectMSIcon() {

		// Starts from the shared total; the change below is applied to this copy and written back
		// at the end.
		long total_price = GameObject.Find("DockPartySceneScript").GetComponent<DockSaleSceneManager> ().total_price;

		Debug.Log (total_price);

		// An active ChkFrame marks the icon as already selected, so this branch deselects it and
		// subtracts its price. int.Parse throws if the Price label is not an integer.
		if (gameObject.transform.Find ("ChkFrame").gameObject.activeSelf) {
			GameObject.Find("DockPartySceneScript").GetComponent<DockSaleSceneManager> ().total_select_count--;

			GameObject.Find("DockPartySceneScript").GetComponent<DockSaleSceneManager> ().sort_objs.Remove(transform.Find ("user_unit_id").GetComponent<UILabel> ().text);

			this.gameObject.transform.Find ("ChkFrame").gameObject.SetActive(false);

			Debug.Log(int.Parse(this.gameObject.transform.Find ("Price").GetComponent<UILabel> ().text));

			total_price = total_price - int.Parse(this.gameObject.transform.Find ("Price").GetComponent<UILabel> ().text);
		} else {
			// Selection is allowed only below max_select_count. At the cap, a tap changes nothing,
			// but the renumbering and price write below still run.
			if (GameObject.Find ("DockPartySceneScript").GetComponent<DockSaleSceneManager> ().max_select_count > GameObject.Find ("DockPartySceneScript").GetComponent<DockSaleSceneManager> ().total_select_count) {
				GameObject.Find ("DockPartySceneScript").GetComponent<DockSaleSceneManager> ().total_select_count++;

				gameObject.transform.Find ("ChkFrame").gameObject.SetActive (true);

				GameObject.Find ("DockPartySceneScript").GetComponent<DockSaleSceneManager> ().sort_objs.Add (transform.Find ("user_unit_id").GetComponent<UILabel> ().text);

				Debug.Log (int.Parse (gameObject.transform.Find ("Price").GetComponent<UILabel> ().text));

				total_price = total_price + int.Parse (gameObject.transform.Find ("Price").GetComponent<UILabel> ().text);
			}
		}

		// Numbers selected icons from 1 in sort_objs order; removing B from A, B, C relabels A as
		// 1 and C as 2.
		int sort_no = 1;
		foreach (String key in GameObject.Find("DockPartySceneScript").GetComponent<DockSaleSceneManager> ().sort_objs) {
			foreach (GameObject trans in GameObject.FindGameObjectsWithTag("MSListIcon"))
			{
				if (trans.transform.Find ("user_unit_id").GetComponent<UILabel> ().text == key) {
					trans.transform.Find ("ChkFrame/Label").GetComponent<UILabel> ().text = sort_no.ToString ();
				}
			}

			sort_no++;
		}

		GameObject.Find("DockPartySceneScript").GetComponent<DockSaleSceneManager> ().total_price = total_price;

		GameObject.Find ("TotalSale").GetComponent<UILabel> ().text = string.Format ("{0}", total_price);
	}

	public void OnPressedIconButton() {
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MS_PILOT_ICON.GetSoundName (), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		string user_unit_id = this.gameObject.transform.Find ("user_unit_id").GetComponent<UILabel> ().text;

		PlayerPrefs.SetString ("dock_user_unit_id", user_unit_id);

		GameObject popup = Instantiate (msPilotDetailedPrefab) as GameObject;
	}

	public void ChkPress() {
		press = true;
		mTime = 0;
	}

	public void ChkRelease() {
		press = false;
		// A hold longer than 0.4 seconds opens the detail popup; anything shorter counts as a tap.
		if (mTime > 0.4f) {
			OnPressedIconButton ();
		} else {
			SelectMSIcon ();
		}
	}
}
